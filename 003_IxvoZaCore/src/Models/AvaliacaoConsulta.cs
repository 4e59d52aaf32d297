namespace IxvoZa.Core.Models
{
    /// <summary>
    /// A rating of one appointment. FoiAtendido is 1 when rated, 0 when the member was not seen.
    /// </summary>
    public class AvaliacaoConsulta
    {
        public int Id { get; set; }
        public int Avaliacao { get; set; }
        public string ComentarioAvaliacao { get; set; }
        public string Token { get; set; }
        public int FoiAtendido { get; set; }
        public int ConsultaId { get; set; }
    }
}
