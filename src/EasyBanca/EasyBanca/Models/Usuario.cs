/*
 * A user entity with required name, login, password and email, a TipoUsuario role, and a
 * many-to-many link to subjects.
 */
using EasyBanca.Models.WebUtil.Enumerations;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EasyBanca.Models
{
    public class Usuario
    {
        [Key]
        public int Codigo { get; set; }
        [Required]
        public string Nome { get; set; }
        [Required]
        public string Login { get; set; }
        /// <summary>
        /// On stored rows this is the hash that UsuarioBLL.EfetuarLogin verifies; on a login
        /// attempt it is the typed password.
        /// </summary>
        [Required]
        public string Senha { get; set; }
        [Required]
        public string Email { get; set; }
        public string Telefone { get; set; }
        public TipoUsuario TipoUsuario { get; set; }
        public virtual List<Materia> Materia { get; set; }
        [NotMapped]
        public bool Lembrar { get; set; }
    }
}
