/*
 * Models one service use with raw strings from JSON, plus display texts that are rebuilt from
 * those fields on every read. The JsonIgnore members stay out of JSON, while permiteAvaliacao is
 * written with the others. Any value assigned through an empty setter is discarded.
 */
using System;

namespace IxvoZa.Core.Models
{
    public class Utilizacao
    {
        public string servicoData { get; set; }
        public string usuario { get; set; }
        public string servicoNome { get; set; }
        public string clinica { get; set; }
        public string dentista { get; set; }
        public string servicoValor { get; set; }
        public string servicoGto { get; set; }
        public int servicoId { get; set; }
        public bool Pendente { get; set; }
        public string dataCadastro { get; set; }
        public string codigoConsulta { get; set; }
        public string dataGto { get; set; }
        public int avaliacao { get; set; }
        public string comentarioAvaliacao { get; set; }
        /// <summary>
        /// A rating is allowed while avaliacao is zero or negative: 0 gives true, 4 gives false.
        /// </summary>
        public bool permiteAvaliacao
        {
            get
            {
                return avaliacao <= 0;
            }
            set
            {
            }
        }
        /// <summary>
        /// GTONumeronew and ComplementoGTO below split this three-line text into its first line and
        /// its last two.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore()]
        public string GTONumero
        {
            get
            {
                return "GTO " + servicoGto + "\n" + servicoNome + "\n" + clinica;
            }
        }
        [Newtonsoft.Json.JsonIgnore()]
        public string GTONumeronew
        {
            get
            {
                return "GTO " + servicoGto;
            }
        }
        [Newtonsoft.Json.JsonIgnore()]
        public string ComplementoGTO
        {
            get
            {
                return servicoNome + "\n" + clinica;
            }
        }

        /// <summary>
        /// Pendente picks the date: dataGto when true, servicoData otherwise. With servicoId 42,
        /// the result is "#42", then a newline, then "Data: " and that date.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore()]
        public string Informacoes
        {
            get
            {
                string Informacoes = string.Empty;
                if (!Pendente)
                {
                    Informacoes = "\nData: " + servicoData;
                }
                else
                {
                    Informacoes = "\nData: " + dataGto;
                }
                
                return string.Format("#{0}{1}", servicoId, Informacoes);
            }
            set
            {
                
            }
        }

        /// <summary>
        /// Returns a new Servico on each read. Only the exact pair "()" is removed from the name,
        /// so "Limpeza ()" becomes "Limpeza " with its trailing space, and a null name stays null.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore()]
        public Servico Servico
        {
            get
            {
                return new Servico() { Id = servicoId, Nome = servicoNome?.Replace("()", "") };
            }
        }
        /// <summary>
        /// Builds a fresh object on each read with a two-line Descricao: "Clínica: " plus clinica,
        /// then TipoExecutante, ": " and dentista. Tipo is left null.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore()]
        public SolicitanteExecutante SolicitanteExecutante
        {
            get
            {
                SolicitanteExecutante retorno = new SolicitanteExecutante();
                retorno.Descricao = "Clínica: " + clinica + "\n" + TipoExecutante + ": " + dentista;
                return retorno;
            }
            set
            {

            }
        }
    
        /// <summary>
        /// Defaults to "Executante"; setting it changes the label on the second line of
        /// SolicitanteExecutante.
        /// </summary>
        public string TipoExecutante { get; set; } = "Executante";
    }
}
