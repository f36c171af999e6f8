namespace EasyBanca.Models.WebUtil.Enumerations
{
    public enum TipoUsuario { ADMINISTRADOR, MODERADOR, USUARIO }
}
