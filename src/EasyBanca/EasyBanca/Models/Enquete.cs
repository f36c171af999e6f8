/*
 * Groups existing Materia items with free-text suggested subjects, each suggestion carrying only a
 * description.
 */
using System.Collections.Generic;

namespace EasyBanca.Models
{
    public class Enquete
    {
        public List<Materia> Materia { get; set; }
        public List<MateriaSugerida> MateriaSugerida { get; set; }
    }

    public class MateriaSugerida
    {
        public string Descricao { get; set; }
    }
}
