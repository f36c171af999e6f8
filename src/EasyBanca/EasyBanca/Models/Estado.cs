/*
 * State and city entities keyed by Codigo, each city linked to its state through a virtual
 * navigation property.
 */
using System.ComponentModel.DataAnnotations;

namespace EasyBanca.Models
{
    public class Estado
    {
        [Key]
        public int Codigo { get; set; }
        public string Descricao { get; set; }
    }

    public class Cidade
    {
        [Key]
        public int Codigo { get; set; }
        public string Descricao { get; set; }
        public virtual Estado Estado { get; set; }
    }
}
