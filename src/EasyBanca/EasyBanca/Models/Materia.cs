/*
 * A subject entity keyed by Codigo and linked many-to-many with users through the two list
 * properties.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EasyBanca.Models
{
    public class Materia
    {
        [Key]
        public int Codigo { get; set; }
        public string Descricao { get; set; }
        /// <summary>
        /// Selecionado lives only in memory and is never written to the database.
        /// </summary>
        [NotMapped]
        public bool Selecionado { get; set; }
        public virtual List<Usuario> Usuario { get; set; }
    }
}
