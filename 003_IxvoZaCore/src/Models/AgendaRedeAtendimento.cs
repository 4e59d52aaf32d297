namespace IxvoZa.Core.Models
{
    /// <summary>
    /// A clinic and dentist with free slots on one day; data is dd/MM/yyyy.
    /// </summary>
    public class AgendaRedeAtendimento
    {
        public int filialId { get; set; }
        public int funcionarioId { get; set; }
        public string data { get; set; }
        public string filialNome { get; set; }
        public string funcionarioNome { get; set; }
        public string endereco { get; set; }
        public string bairro { get; set; }
        public string telefones { get; set; }
        public string horariosLivres { get; set; }
    }
}
