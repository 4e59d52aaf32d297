/*
 * Holds a two-factor token record: its user, contact type, recipient and code, plus times and
 * flags as nullable values. An unset time or flag is therefore null rather than a default such as
 * false.
 */
using System;

namespace IxvoZa.Core.Models
{
    //DTO para o objeto de Token de autenticacação em 2 Fatores
    public class TokenAutenticacao2Fatores
    {
        public int idToken { get; set; }
        public int codigoUsuario { get; set; }
        public short tipoContatoId { get; set; }
        public string destinatario { get; set; }
        public string codigoToken { get; set; }
        public Nullable<System.DateTime> criadoEm { get; set; }
        public Nullable<System.DateTime> expiraEm { get; set; }
        public Nullable<bool> utilizado { get; set; }
        public Nullable<bool> expirado { get; set; }
    }
}
