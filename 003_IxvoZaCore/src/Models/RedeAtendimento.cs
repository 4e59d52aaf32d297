/*
 * Models one location of the care network for display: raw address, phone and rating fields from
 * JSON, plus read-only strings derived from them. Three properties turn phone lists into a single
 * comma-separated text, masking each number through Utils.formatPhoneNumber with an eight- or
 * nine-digit pattern. Their setters discard any value, so the text is rebuilt from the raw fields
 * on every read. EnderecoCompleto and exibeWhatsapp are also computed on read.
 */
using Newtonsoft.Json;
using IxvoZa.Core.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace IxvoZa.Core.Models
{
    public class RedeAtendimento
    {
        public int Id { get; set; }
        public string Token { get; set; }
        public string bairro { get; set; }
        public string cep { get; set; }
        public string cnpj { get; set; }
        public string endereco { get; set; }
        public string enderecoSemComplemento { get; set; }
        public string estabelecimento { get; set; }
        public bool exibirProdutosRedeAtendimento { get; set; }
        public string filial { get; set; }
        public string municipio { get; set; }
        public string nomeFantasia { get; set; }
        public string observacao { get; set; }
        public string razaoSocial { get; set; }
        public string segmentacaoAssistencial { get; set; }
        public string telefones { get; set; }
        public string tipoEstabelecimento { get; set; }
        public string uf { get; set; }

        public string Color { get; set; }
        public List<Funcionarios> funcionarios { get; set; }

        public double latitude { get; set; }
        public double longitude { get; set; }

        public string mediaAvaliacaoPrestadores { get; set; }
        /// <summary>
        /// Splits telefones on commas and masks each piece without trimming it, so the space after
        /// a comma reaches the formatter. For "3133334444, 31999998888", the first piece has 10
        /// digits and gets (##) ####-####, and the second has 11 and gets (##) #####-####. Null or
        /// empty telefones gives an empty string.
        /// </summary>
        public string TelefonesFormatados
        {
            get
            {
                string newTelefone = "";
                if (!String.IsNullOrEmpty(telefones))
                {
                    string[] telefonesFormatados = telefones.Split(',');
                    foreach (string telef in telefonesFormatados)
                    {
                        // The separator depends on the text built so far, so it is added only once
                        // some earlier number has produced output.
                        if (!String.IsNullOrEmpty(newTelefone))
                        {
                            newTelefone += ", ";
                        }
                        string Format = "(##) ####-####";
                        // Only the digits are counted: more than 10 selects the nine-digit mobile
                        // mask.
                        if (telef.Count(char.IsDigit) > 10)
                        {
                            Format = "(##) #####-####";
                        }
                        newTelefone += Utils.formatPhoneNumber(telef, Format);
                    }
                }
                return newTelefone;
            }
            set
            {
            }
        }

        public List<Contato> whatsApps { get; set; }
        /// <summary>
        /// Trims each DescricaoContato and removes parentheses, spaces and hyphens. The mask is
        /// then chosen by cleaned length, not digit count: "(31) 99999-8888" becomes "31999998888",
        /// which has length 11 and gets the nine-digit mask. Any other character left in the text,
        /// such as a plus sign, still counts toward the length.
        /// </summary>
        public string whatsappsFormatados
        {
            get
            {
                string newWhats = "";
                if (whatsApps != null && whatsApps.Count > 0)
                {
                    foreach (Contato contato in whatsApps)
                    {
                        if (!String.IsNullOrEmpty(newWhats))
                        {
                            newWhats += ", ";
                        }
                        string whatsapp = contato.DescricaoContato.Trim().Replace("(", "").Replace(")", "").Replace(" ", "").Replace("-", "");
                        string Format = "";
                        if (whatsapp.Length >= 11)
                            Format = "(##) #####-####";
                        else
                            Format = "(##) ####-####";
                        newWhats += Utils.formatPhoneNumber(whatsapp, Format);
                    }
                }
                return newWhats;
            }
            set
            {
            }
        }
        public string telefonesFixos { get; set; }
        public string celulares { get; set; }

        /// <summary>
        /// Formats telefonesFixos first and then celulares into one list. Both loops use the same
        /// cleanup and length rule as whatsappsFormatados, so the mask depends only on length, not
        /// on which list a number came from. The separator check spans both loops, so the first
        /// mobile gets ", " in front whenever any fixed number was output.
        /// </summary>
        public string TelefonesFixosECelularesFormatados
        {
            get
            {
                string newTelefone = "";
                if (!String.IsNullOrEmpty(telefonesFixos))
                {
                    string[] telefonesFormatados = telefonesFixos.Split(',');
                    foreach (string telef in telefonesFormatados)
                    {
                        if (!String.IsNullOrEmpty(newTelefone))
                        {
                            newTelefone += ", ";
                        }
                        string newTelef = telef.Trim().Replace("(", "").Replace(")", "").Replace(" ", "").Replace("-", "");
                        string Format = newTelef.Length >= 11 ? "(##) #####-####" : "(##) ####-####";
                        newTelefone += Utils.formatPhoneNumber(newTelef, Format);
                    }
                }
                if (!String.IsNullOrEmpty(celulares))
                {
                    string[] celularesFormatados = celulares.Split(',');
                    foreach (string celular in celularesFormatados)
                    {
                        if (!String.IsNullOrEmpty(newTelefone))
                        {
                            newTelefone += ", ";
                        }
                        string newTelef = celular.Trim().Replace("(", "").Replace(")", "").Replace(" ", "").Replace("-", "");
                        string Format = newTelef.Length >= 11 ? "(##) #####-####" : "(##) ####-####";
                        newTelefone += Utils.formatPhoneNumber(newTelef, Format);
                    }
                }
                return newTelefone;
            }
            set
            {
            }
        }

        /// <summary>
        /// Initialized empty so callers can enumerate or add without a null check, unless null is
        /// assigned.
        /// </summary>
        public List<string> todasEspecialidades { get; set; } = new List<string>();
        public List<string> todasLegendas { get; set; } = new List<string>();

        /// <summary>
        /// Joins the four parts with single spaces. A null part becomes empty but its spaces stay,
        /// so with no bairro there are two spaces between endereco and municipio. Having no setter,
        /// it is written to JSON but never read back.
        /// </summary>
        public string EnderecoCompleto
        {
            get
            {
                return endereco + " "
                    + bairro + " "
                    + municipio + " "
                    + uf;
            }
        }

        public string todasEspecialidadesDescricao { get; set; }
        public string todasLegendasDescricao { get; set; }
        /// <summary>
        /// Excluded from JSON in both directions, like the other JsonIgnore members below.
        /// </summary>
        [JsonIgnore()]
        public string SrcEstrela1 { get; set; }
        [JsonIgnore()]
        public string SrcEstrela2 { get; set; }
        [JsonIgnore()]
        public string SrcEstrela3 { get; set; }
        [JsonIgnore()]
        public string SrcEstrela4 { get; set; }
        [JsonIgnore()]
        public string SrcEstrela5 { get; set; }
        [JsonIgnore()]
        public bool exibeAvaliacao { get; set; }
        /// <summary>
        /// True only when whatsApps holds at least one contact; this is the same test
        /// whatsappsFormatados applies before building its text.
        /// </summary>
        public bool exibeWhatsapp
        {
            get
            {
                return whatsApps != null && whatsApps.Count > 0;
            }
        }
    }
}
