/*
 * Wraps a list of year strings under ImpostosAnos.
 */
using System.Collections.Generic;

namespace IxvoZa.Core.Models
{
    public class Ir
    {
        public List<string> ImpostosAnos { get; set; }
    }
}
