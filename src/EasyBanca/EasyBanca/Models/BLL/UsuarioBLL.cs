using EasyBanca.Models.EntityDataModel;
using System.Linq;

namespace EasyBanca.Models.BLL
{
    public class UsuarioBLL
    {
        public bool EfetuarLogin(Usuario usuario, EasyBancaContext db)
        {
            return db.Usuario.Any(u => u.Login == usuario.Login && u.Senha == usuario.Senha);
        }

        public Usuario ConsultarPorLogin(string login, EasyBancaContext db)
        {
            return db.Usuario.FirstOrDefault(u => u.Login == login);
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
