/*
 * Models a dependent as deserialized by Newtonsoft.Json, plus three read-only properties that
 * format stored strings for display. Two groups of properties coexist. The lowercase ones bind to
 * JSON keys of their own names, and the PascalCase ones bind through JsonProperty to differently
 * named keys, so the keys in the payload decide which group gets filled.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IxvoZa.Core.Models
{
    public class Dependente
    {
        public int CodigoSituacaoHistorico { get; set; }
        public string NomeSituacaoHistorico { get; set; }
        public int id { get; set; }
        public string nome { get; set; }
        public string cpf { get; set; }
        public string nascimento { get; set; }
        public string nomeMae { get; set; }
        public string cns { get; set; }
        public string carteira { get; set; }
        public string parentesco { get; set; }
        public string contrato { get; set; }
        public string dataContratacao { get; set; }
        public int idPlano { get; set; }
        public string plano { get; set; }
        public string tipoContratacao { get; set; }
        public string segmentacao { get; set; }
        public string abrangencia { get; set; }
        public string situacao { get; set; }
        public string dataInicioCobertura { get; set; }
        public int tipoPagamento { get; set; }
        public int cdAssociadoTitular { get; set; }
        public int cdGrauParentesco { get; set; }

        [JsonProperty("CodigoDependente")]
        public int Id { get; set; }

        [JsonProperty("NomeDependente")]
        public string Nome { get; set; }

        [JsonProperty("NomeMaeDependente")]
        public string NomeDaMae { get; set; }

        [JsonProperty("DataNascimento")]
        public string DataDeNascimento { get; set; }

        [JsonProperty("EndLogradouro")]
        public string EndLogradouro { get; set; }

        [JsonProperty("EndComplemento")]
        public string EndComplemento { get; set; }

        [JsonProperty("LogCep")]
        public string LogCep { get; set; }

        [JsonProperty("EndNumero")]
        public int? EndNumero { get; set; }

        [JsonProperty("Bairro")]
        public string Bairro { get; set; }

        [JsonProperty("Cidade")]
        public string Cidade { get; set; }

        [JsonProperty("Uf")]
        public string Uf { get; set; }

        /// <summary>
        /// Starts as an empty list, so a payload without Contatos leaves it empty instead of null.
        /// </summary>
        [JsonProperty("Contatos")]
        public List<ContatoDep> Contatos { get; set; } = new List<ContatoDep>();

        public string DataNascimentoFormat
        {
            get
            {
                // Parses with the current culture's date rules and reformats as day/month/year; a
                // null or empty value gives an empty string.
                return !String.IsNullOrEmpty(DataDeNascimento) ? DateTime.Parse(DataDeNascimento).ToString("dd/MM/yyyy") : "";
            }
        }

        public string CEP
        {
            get
            {
                // The custom pattern pads the number to eight digits and inserts a hyphen. For
                // example, "1310100" parses to 1310100 and formats as "01310-100", which restores
                // a leading zero.
                return !String.IsNullOrEmpty(LogCep) ? long.Parse(LogCep).ToString(@"00000-000") : "";
            }
        }

        public string BairroUf
        {
            get
            {
                // Trim removes only outer whitespace, so a null Cidade with Uf "SP" gives "- SP",
                // and both null give "-".
                return (Cidade + " - " + Uf).Trim();
            }
        }
    }
}
