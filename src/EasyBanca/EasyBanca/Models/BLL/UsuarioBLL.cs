/*
 * Checks user logins and login or email uniqueness against the caller's EasyBancaContext, holding
 * no state of its own.
 */
using EasyBanca.Models.EntityDataModel;
using System.Linq;
using System.Web.Helpers;

namespace EasyBanca.Models.BLL
{
    public class UsuarioBLL
    {
        public bool EfetuarLogin(Usuario usuario, EasyBancaContext db)
        {
            Usuario cadastrado = ConsultarPorLogin(usuario.Login, db);
            // Returns false without hashing when the login is unknown or no password was given;
            // the stored Senha is a hash, the incoming one plain text.
            return cadastrado != null && usuario.Senha != null && Crypto.VerifyHashedPassword(cadastrado.Senha, usuario.Senha);
        }

        public Usuario ConsultarPorLogin(string login, EasyBancaContext db)
        {
            return db.Usuario.AsNoTracking().FirstOrDefault(u => u.Login == login);
        }

        public bool VerificarLoginExistente(string login, EasyBancaContext db)
        {
            return db.Usuario.Any(u => u.Login == login);
        }

        public bool VerificarEmailExistente(string email, EasyBancaContext db)
        {
            return db.Usuario.Any(u => u.Email == email);
        }
    }
}
