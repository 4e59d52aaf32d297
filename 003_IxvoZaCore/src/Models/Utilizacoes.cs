/*
 * Groups Utilizacao entries into Pendentes and Realizados; both lists are null until set.
 */
using System.Collections.Generic;

namespace IxvoZa.Core.Models
{
    public class Utilizacoes
    {
        public List<Utilizacao> Pendentes { get; set; }
        public List<Utilizacao> Realizados { get; set; }
    }
}
