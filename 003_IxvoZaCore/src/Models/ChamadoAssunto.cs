using System.Collections.Generic;

namespace IxvoZa.Core.Models
{
    /// <summary>
    /// Subject of a support ticket, with the detailed subjects under it.
    /// </summary>
    public class ChamadoAssunto
    {
        public int id { get; set; }
        public string descricao { get; set; }
        public List<ChamadoAssuntoDetalhado> assuntosDetalhados { get; set; }
    }
}
