/*
 * Models a survey question with its answer text, its TiposPesquisaPergunta type and a list of
 * PesquisaOpcao choices, each with its own selecionado flag; opcoes stays null unless set.
 */
using System.Collections.Generic;

namespace IxvoZa.Core.Models
{
    public class PesquisaOpcao
    {
        public string id { get; set; }
        public string descricao { get; set; }
        public bool selecionado { get; set; }
    }

    public class PesquisaPergunta
    {
        public string id { get; set; }
        public string descricao { get; set; }
        public string resposta { get; set; }
        public TiposPesquisaPergunta tipo { get; set; }
        public List<PesquisaOpcao> opcoes { get; set; }
    }
}
