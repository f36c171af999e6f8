/*
 * User roles; without explicit values, USUARIO is 0, MODERADOR 1 and ADMINISTRADOR 2.
 */
namespace EasyBanca.Models.WebUtil.Enumerations
{
    public enum TipoUsuario { USUARIO, MODERADOR, ADMINISTRADOR }
}
