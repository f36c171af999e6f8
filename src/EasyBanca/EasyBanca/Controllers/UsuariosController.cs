/*
 * Manages user accounts: login and logout through forms authentication, self-registration with a
 * choice of subjects, and listing, viewing, editing and deleting users. Access checks go through
 * Pode. Pode finds the current user in the session or, failing that, loads it by the authenticated
 * login name. It grants access when the user's type is at least the required level or when the
 * user is the record being acted on. Create and Edit hash the password before saving. One context
 * serves every query and is disposed with the controller.
 */
using EasyBanca.Models;
using EasyBanca.Models.BLL;
using EasyBanca.Models.EntityDataModel;
using EasyBanca.Models.WebUtil;
using EasyBanca.Models.WebUtil.Enumerations;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using System.Web.Helpers;
using System.Data.Entity.Validation;

namespace EasyBanca.Controllers
{
    /// <summary>
    /// Every action requires a signed-in user unless it is marked AllowAnonymous, as Login and
    /// Create are.
    /// </summary>
    [Authorize]
    public class UsuariosController : Controller
    {
        private EasyBancaContext db = new EasyBancaContext();
        /// <summary>
        /// Each call to this object receives db, so lookups and saves work on the same context.
        /// </summary>
        private UsuarioBLL UsuarioBLL = new UsuarioBLL();

        public UsuariosController()
        {
        }

        private Usuario UsuarioLogado
        {
            get
            {
                // A user stored in the session wins. Otherwise the forms-auth name is looked up,
                // which costs a query on each access.
                if (Session["SessaoLoginUsuario"] == null)
                {
                    if (User != null && User.Identity != null && User.Identity.Name != null)
                        return new UsuarioBLL().ConsultarPorLogin(User.Identity.Name, this.db);
                    return null;
                }
                return (Usuario)Session["SessaoLoginUsuario"];
            }
        }

        /// <summary>
        /// The check relies on the numeric order of TipoUsuario: a type passes when its value is at
        /// least tipo. With no arguments it admits administrators; with an id it also admits the
        /// user whose Codigo equals that id.
        /// </summary>
        private bool Pode(int? id = null, TipoUsuario tipo = TipoUsuario.ADMINISTRADOR)
        {
            Usuario logado = UsuarioLogado;
            return logado != null && (logado.TipoUsuario >= tipo || logado.Codigo == id);
        }

        //
        // GET: /Usuarios/

        public ActionResult Index()
        {
            if (!Pode()) return new HttpUnauthorizedResult();
            return View(db.Usuario.ToList());
        }

        public ActionResult IndexModerador()
        {
            // Moderators and any type ranked above them pass.
            if (!Pode(null, TipoUsuario.MODERADOR)) return new HttpUnauthorizedResult();
            return View(db.Usuario.ToList());
        }
        public ActionResult IndexUsuario()
        {
            // Only the sign-in check of Authorize applies here. All users are loaded and then
            // filtered in memory to those whose Email matches the current user's.
            return View(db.Usuario.ToList().FindAll(m => m.Email == UsuarioLogado.Email));
        }

        //
        // GET: /Usuarios/Login
        [AllowAnonymous]
        public ActionResult Login()
        {
            // Signing out first means the form always starts from an anonymous request.
            FormsAuthentication.SignOut();
            HttpContext.User = null; // the anti-forgery token is then for the anonymous user who posts the form
            return View();
        }

        //
        // POST: /Usuarios/Login
        [AllowAnonymous]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Login(Usuario usuario)
        {
            try
            {
                if (UsuarioBLL.EfetuarLogin(usuario, this.db))
                {
                    // The cookie carries the login as typed, and Lembrar decides whether it
                    // outlives the browser session.
                    FormsAuthentication.SetAuthCookie(usuario.Login, usuario.Lembrar);
                    // The user is reloaded because the posted model holds only the form fields and
                    // not TipoUsuario, which picks the landing page.
                    usuario = UsuarioBLL.ConsultarPorLogin(usuario.Login, this.db);
                    if (usuario.TipoUsuario == TipoUsuario.ADMINISTRADOR)
                        return RedirectToAction("Index", "Usuarios");
                    else if (usuario.TipoUsuario == TipoUsuario.MODERADOR)
                            return RedirectToAction("IndexModerador", "Usuarios");
                    else
                        return RedirectToAction("IndexUsuario", "Usuarios");
                }
                else
                {
                    // The message is kept in the session for the view to show.
                    Session["retorno"] = "Login ou Senha incorretos.";
                    return View(usuario);
                }
            }
            catch (Exception ex)
            {
                // The exception and the session go to Metodos.TratarErro, and the form is shown
                // again with the posted values.
                Metodos.TratarErro(ex, HttpContext.Session);
                return View(usuario);
            }
        }

        public ActionResult Logout()
        {
            FormsAuthentication.SignOut();
            return RedirectToAction("Index", "Home");
        }
        //
        // GET: /Usuarios/Details/5

        public ActionResult Details(int? id)
        {
            // A non-administrator with a null id fails Pode and gets 401. An administrator with a
            // null id reaches the BadRequest branch.
            if (!Pode(id)) return new HttpUnauthorizedResult();
            if (id == null)
            {
                return new HttpStatusCodeResult(System.Net.HttpStatusCode.BadRequest);
            }
            Usuario usuario = db.Usuario.Find(id);
            if (usuario == null)
            {
                return HttpNotFound();
            }
            return View(usuario);
        }

        public ActionResult DetailsModerador(int? id)
        {
            // Moderators and higher may view any user.
            if (!Pode(null, TipoUsuario.MODERADOR)) return new HttpUnauthorizedResult();
            if (id == null)
            {
                return new HttpStatusCodeResult(System.Net.HttpStatusCode.BadRequest);
            }
            Usuario usuario = db.Usuario.Find(id);
            if (usuario == null)
            {
                return HttpNotFound();
            }
            return View(usuario);
        }
        //
        // GET: /Usuarios/Create
        [AllowAnonymous]
        public ActionResult Create()
        {
            Usuario Usuario = new Usuario();
            // Every subject is offered for selection. The Selecionado flags that come back decide
            // which ones stay.
            Usuario.Materia = db.Materia.ToList().OrderBy(m=> m.Codigo).ToList();

            FormsAuthentication.SignOut();
            HttpContext.User = null; // the anti-forgery token is then for the anonymous user who posts the form
            return View(Usuario);
        }

        //
        // POST: /Usuarios/Create
        [AllowAnonymous]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Create([Bind(Include = "Codigo,Nome,Login,Senha,Email,Telefone,Materia,Cidade_Codigo")] Usuario usuario)
        {
            // Bind leaves TipoUsuario out, so a user cannot choose their own type at registration.
            if (ModelState.IsValid)
            {
                // Login is checked before Email, so when both exist only the login message is
                // stored. In either case the form is shown again.
                if (UsuarioBLL.VerificarLoginExistente(usuario.Login, db))
                {
                    Session["retorno"] = (string.Format("{0} informado já existe.", "Login") + "<br />"
                                      + "Tente recuperar sua conta.");
                }
                else if (UsuarioBLL.VerificarEmailExistente(usuario.Email, db))
                {
                    Session["retorno"] = (string.Format("{0} informado já existe.", "Email") + "<br />"
                                      + "Tente recuperar sua conta.");
                }
                else
                {

                    //PEGA APENAS AS MATERIAS QUE O USUÁRIO SELECIONOU
                    IList<Materia> MateriasUsuario = usuario.Materia.ToList().FindAll(m => m.Selecionado);
                    // The list is rebuilt with only the chosen subjects. Attaching each one makes
                    // Entity Framework link existing rows instead of inserting new subjects.
                    usuario.Materia = new List<Materia>();
                    foreach (var Materia in MateriasUsuario)
                    {
                        db.Materia.Attach(Materia);
                        usuario.Materia.Add(Materia);
                    }                    

                    usuario.Senha = Crypto.HashPassword(usuario.Senha);
                    db.Usuario.Add(usuario);
                    // Entity validation is switched off for this context, so SaveChanges skips
                    // validation rules.
                    db.Configuration.ValidateOnSaveEnabled = false;                    
                    db.SaveChanges();
                    
                    //LOGA O USUÁRIO AUTOMATICAMENTE
                    FormsAuthentication.SetAuthCookie(usuario.Login, true);
                    // The persistent cookie set just above signs the new user in, so IndexUsuario
                    // opens without a separate login.
                    return RedirectToAction("IndexUsuario", "Usuarios"); 
                }
            }
            return View(usuario);
        }

        public ActionResult Edit(int? id)
        {
            // Administrators or the owner of the record may open the form.
            if (!Pode(id)) return new HttpUnauthorizedResult();
            if (id == null)
            {
                return new HttpStatusCodeResult(System.Net.HttpStatusCode.BadRequest);
            }
            Usuario usuario = db.Usuario.Find(id);
            if (usuario == null)
            {
                return HttpNotFound();
            }
            return View(usuario);
        }

        //
        // POST: /Usuarios/Edit/5

        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Edit([Bind(Include = "Codigo,Nome,Login,Senha,Email,Telefone,TipoUsuario,Materia,Cidade_Codigo")] Usuario usuario)
        {
            // The posted Codigo drives the check, so a non-administrator can save only their own
            // record.
            if (!Pode(usuario.Codigo)) return new HttpUnauthorizedResult();
            // Non-administrators keep their current type whatever TipoUsuario they post, so
            // posting ADMINISTRADOR does not promote them.
            if (!Pode()) usuario.TipoUsuario = UsuarioLogado.TipoUsuario;
            if (ModelState.IsValid)
            {
                // The Senha from the form is hashed before the update, as it is at registration.
                usuario.Senha = Crypto.HashPassword(usuario.Senha);
                // The posted entity is attached as modified, so SaveChanges updates the existing
                // row by its key.
                db.Entry(usuario).State = EntityState.Modified;
                db.SaveChanges();
                // After saving, administrators go back to the full list and others go to their own
                // list.
                return RedirectToAction(Pode() ? "Index" : "IndexUsuario");
            }
            return View(usuario);
        }

        //
        // GET: /Usuarios/Delete/5

        public ActionResult Delete(int? id)
        {
            // Only administrators may delete, both here and in the POST below.
            if (!Pode()) return new HttpUnauthorizedResult();
            if (id == null)
            {
                return new HttpStatusCodeResult(System.Net.HttpStatusCode.BadRequest);
            }
            Usuario usuario = db.Usuario.Find(id);
            if (usuario == null)
            {
                return HttpNotFound();
            }
            return View(usuario);
        }

        //
        // POST: /Usuarios/Delete/5

        [HttpPost, ActionName("Delete")]
        [ValidateAntiForgeryToken]
        public ActionResult DeleteConfirmed(int id)
        {
            if (!Pode()) return new HttpUnauthorizedResult();
            Usuario usuario = db.Usuario.Find(id);
            // The row is read again with Find so that Remove works on a tracked entity.
            db.Usuario.Remove(usuario);
            db.SaveChanges();
            return RedirectToAction("Index");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The context belongs to this controller, so it is disposed here.
                db.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
