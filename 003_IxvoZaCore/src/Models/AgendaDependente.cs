namespace IxvoZa.Core.Models
{
    /// <summary>
    /// Member who may book appointments. When podeMarcar is false, mensagemMarcacao tells why.
    /// dataConsulta is matched against the date a notification opens the schedule with.
    /// </summary>
    public class AgendaDependente
    {
        public int id { get; set; }
        public string nome { get; set; }
        public bool podeMarcar { get; set; }
        public string mensagemMarcacao { get; set; }
        public string dataConsulta { get; set; }
    }
}
