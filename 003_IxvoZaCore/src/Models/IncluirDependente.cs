/*
 * Payload for adding a dependent, carrying contract, plan, seller, kinship and personal codes and
 * values.
 */
using System;

namespace IxvoZa.Core.Models
{
    public class IncluirDependente
    {
        public string token { get; set; }
        public int tipoToken { get; set; }
        public int codigoDependente { get; set; }
        public int codigoAssociado { get; set; }
        public int cd_situacao { get; set; }
        public int carenciaAtendimento { get; set; }
        public string numeroContrato { get; set; }
        public int codigoVendedor { get; set; }
        public int codigoAdesionista { get; set; }
        public string nomeDependente { get; set; }
        public int codigoGrauParentesco { get; set; }
        public bool sexo { get; set; }
        /// <summary>
        /// Non-nullable, so an unset date is sent as DateTime.MinValue rather than null; the same
        /// holds for dataAssinaturaContrato.
        /// </summary>
        public DateTime dataNascimento { get; set; }
        public string numeroCpfDependente { get; set; }
        public string nomeMaeDependente { get; set; }
        public int codigoPlano { get; set; }
        public int valorPlano { get; set; }
        public DateTime dataAssinaturaContrato { get; set; }
        public int mesAnoPrimeiroPagamento { get; set; }
        public string numeroCns { get; set; }
        public int naturalidade { get; set; }
        /// <summary>
        /// Unlike sexo, this flag is nullable, so it can be sent as null.
        /// </summary>
        public bool? dataAdesaoAutomatica { get; set; }
    }
}
