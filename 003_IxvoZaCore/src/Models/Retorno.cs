/*
 * Wraps a paged response with page and record counts and the page number; dados is an untyped
 * Object.
 */
using System;

namespace IxvoZa.Core.Models
{
    public class Retorno
    {
        public int totalPaginas { get; set; }
        public int totalRegistros { get; set; }
        public int pagina { get; set; }
        public int paginaRegistros { get; set; }
        public Object dados { get; set; }
    }
}
