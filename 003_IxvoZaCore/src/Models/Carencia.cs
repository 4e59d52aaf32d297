namespace IxvoZa.Core.Models
{
    /// <summary>
    /// A procedure of the member's plan under its specialty. DataCarencia is empty when the
    /// procedure is available; ExibirDisponivel starts true, so it shows until cleared.
    /// </summary>
    public class Carencia
    {
        public int IdEspecialidade { get; set; }
        public string NomeEspecialidade { get; set; }
        public int Id { get; set; }
        public string Nome { get; set; }
        public string DataCarencia { get; set; }
        public bool ExibirDisponivel { get; set; } = true;
        public bool ExibirEmCarencia { get; set; }
    }
}
