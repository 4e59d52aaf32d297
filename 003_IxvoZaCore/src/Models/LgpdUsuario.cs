/*
 * Pairs a versao with dataAceite, which is nullable so a missing acceptance date can be
 * represented.
 */
using System;
namespace IxvoZa.Core.Models
{
    public class LgpdUsuario
    {
        public DateTime? dataAceite { get; set; }
        public string versao { get; set; }
    }
}
