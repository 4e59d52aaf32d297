namespace IxvoZa.Core.Models
{
    //"token":"A hash for authorization",
    //"idRespostaBanner":"ID da reposta para uma Pergunta vinculada a um Banner",

    //"respostaTexto":"Caso a reposta seja do tipo multichoice e informe outros pode registrar o complemento da resposta em texto"
    public class RespostaPergunta
    {
        /// <summary>
        /// Token, Color and Id are not among the API fields listed above.
        /// </summary>
        public int Id { get; set; }

        public string Token { get; set; }

        public string Color { get; set; }

        /// <summary>
        /// Answer chosen for a banner question; respostaTexto carries free text for an "other"
        /// choice.
        /// </summary>
        public int idRespostaBanner { get; set; }
        public string respostaTexto { get; set; }
        public int origem_informacao { get; set; }
        public int codigo { get; set; }
    }
}
