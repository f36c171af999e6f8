/*
 * Serves the public pages. The index builds a survey form model holding every subject, sorted by
 * code, plus a state drop-down in the ViewBag. Two JSON actions return the cities of a given state
 * for cascading selects. All actions share one database context created with the controller.
 */
using EasyBanca.Models;
using EasyBanca.Models.BLL;
using EasyBanca.Models.EntityDataModel;
using EasyBanca.Models.WebUtil;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.UI;


namespace EasyBanca.Controllers
{
    public class HomeController : Controller
    {
        private EasyBancaContext db = new EasyBancaContext();

        public ActionResult Index()
        {
            try
            {
                // The whole table is loaded before sorting, so the ordering by Codigo runs in
                // memory. The same list feeds both the ViewBag and the model.
                List<Materia> ListaMaterias = db.Materia.ToList().OrderBy(m=> m.Codigo).ToList(); // listMaterias é a lista de materias
                ViewBag.ListaMaterias = ListaMaterias;

                // Each state becomes a drop-down item showing its Descricao, with its Codigo as
                // text in the value.
                ViewBag.ListaEstados = db.Estado.OrderBy(x => x.Descricao).ToList().Select(x => new SelectListItem { Text = x.Descricao, Value = x.Codigo.ToString() });

                Enquete Enquete = new Enquete();
                Enquete.Materia = ListaMaterias;
                Enquete.MateriaSugerida = new List<MateriaSugerida>(); //zera a lista de matérias sugeridas
                Enquete.MateriaSugerida.Add(new MateriaSugerida()); //adiciona um campo vazio

                return View(Enquete);
            }
            catch (Exception)
            {
                // On any failure the view gets no model, so it must cope with a null Enquete.
                return View();
            }
        }

        public JsonResult GetCidades(int id)
        {
            List<SelectListItem> li = new List<SelectListItem>();
            // Cities are filtered through their Estado navigation property and sorted by name.
            IList<Cidade> cidades = db.Cidade.Where(query => query.Estado.Codigo == id).OrderBy(m => m.Descricao).ToList();

            // The "Selecione..." placeholder with value "0" always comes first, so an unknown
            // state code yields a list holding only that item.
            li.Add(new SelectListItem { Text = "Selecione...", Value = "0" });
            foreach (var cidade in cidades)
                li.Add(new SelectListItem { Text = cidade.Descricao, Value = cidade.Codigo.ToString() });

            // Json without JsonRequestBehavior.AllowGet refuses GET requests, so callers must
            // POST.
            return Json(new SelectList(li, "Value", "Text"));
        }

        /// <summary>
        /// Builds the same city list as GetCidades for the given state code.
        /// </summary>
        public JsonResult AddMateriaSugerida(int id)
        {
            List<SelectListItem> li = new List<SelectListItem>();
            IList<Cidade> cidades = db.Cidade.Where(query => query.Estado.Codigo == id).OrderBy(m => m.Descricao).ToList();

            li.Add(new SelectListItem { Text = "Selecione...", Value = "0" });
            foreach (var cidade in cidades)
                li.Add(new SelectListItem { Text = cidade.Descricao, Value = cidade.Codigo.ToString() });

            return Json(new SelectList(li, "Value", "Text"));
        }

        public ActionResult About()
        {
            ViewBag.Message = "Your application description page.";

            return View();
        }

        public ActionResult Contact()
        {
            ViewBag.Message = "Your contact page.";

            // Creates the database from the context model when it does not exist yet, so opening
            // this page is enough to trigger it.
            db.Database.CreateIfNotExists(); 

            return View();
        }
    }
}
