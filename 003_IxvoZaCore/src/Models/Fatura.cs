/*
 * Models an invoice read from JSON, with amounts and dates kept as strings and a nested Item type
 * for line entries. Members marked JsonIgnore are neither read from nor written to JSON, so
 * valorTitulo and iten must be set in code.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IxvoZa.Core.Models
{
    public class Fatura
    {
        public int id { get; set; }
        public int idTipoPagamento { get; set; }
        public string nossoNumero { get; set; }
        public string pagamento { get; set; }
        public string tipoPagamento { get; set; }
        public string tipoParcela { get; set; }
        public string tipoRecebimento { get; set; }
        public int idTipoRecebimento { get; set; }
        public string valores { get; set; }
        public string vencimento { get; set; }
        public string vencimentoExtenso { get; set; }
        public string vencimentoProrrogado { get; set; }
        public int idTipoPagamentoPix { get; set; }
        public string valorFinal { get; set; }
        public bool parcelaAtrasada { get; set; }


        /// <summary>
        /// Each pipe becomes a line break, so "10,00|2,00" displays on two lines.
        /// </summary>
        [JsonIgnore]
        public string ValorFormatado => valores.Replace("|", "\n");

        [JsonIgnore]
        public double valorTitulo { get; set; }

        /// <summary>
        /// True only when idTipoPagamento is exactly 1.
        /// </summary>
        [JsonIgnore]
        public bool IsBoleto => idTipoPagamento == 1 ? true : false;
        /// <summary>
        /// Has no JsonIgnore, so unlike its neighbours it is read from and written to JSON.
        /// </summary>
        public bool pixExpirado { get; set; }

        [JsonIgnore]
        public List<Item> iten { get; set; } = new List<Item>();

        public class Item
        {
            public string descricao { get; set; }
            public string sinal { get; set; }
            public string lblTextoCor { get; set; }
        }
    }
}
