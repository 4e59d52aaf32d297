/*
 * Tracks login attempts for one Login: a count, a block flag and the time of the last attempt.
 */
using System;

namespace IxvoZa.Core.Models
{
    public class TentativaLogin
    {
        public string Login { get; set; }
        public int QtdTentativa { get; set; }
        public bool BloqueioLogin { get; set; }
        public DateTime DataHoraUltimaTentativa { get; set; }
    }
}
