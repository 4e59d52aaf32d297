/*
 * Holds one contact record with every field the caller sets. Nothing here supplies defaults, so an
 * unset field keeps its type's default: 0, false, DateTime.MinValue or null.
 */
using System;

namespace IxvoZa.Core.Models
{
    /// <summary>
    /// A member's contact with every field the contact register keeps; sent whole to include one.
    /// </summary>
    public class ContatoCompleto
    {
        public int Codigo { get; set; }
        public int OrigemInformacao { get; set; }
        public int CodigoSequencial { get; set; }
        /// <summary>
        /// Declared as a short here, while ContatoDep declares a field of the same name as an int.
        /// </summary>
        public short tteSequencial { get; set; }
        public string Telefone { get; set; }
        public DateTime tusDtCadastro { get; set; }
        public DateTime tusDtAtualizacao { get; set; }
        public int tusQuantidade { get; set; }
        public bool Ativo { get; set; }
        public string NmContato { get; set; }
        public bool tusCapturado { get; set; }
        public int iacId { get; set; }
        /// <summary>
        /// The only nullable number here, so an unknown updater stays null rather than 0.
        /// </summary>
        public int? cd_funcionarioAtualizacao { get; set; }
        public bool fl_prioritario { get; set; }
        public bool divulgar_rede { get; set; }
        public bool executarTrigger { get; set; }
        public int fl_envioCrm { get; set; }
        public int fl_envioFaturamento { get; set; }
        public int tipoUsuarioAlteracao { get; set; }
        public int UsuarioAlteracao { get; set; }
    }
}
