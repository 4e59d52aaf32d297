namespace IxvoZa.Core.Models
{
    /// <summary>
    /// The member's portal record: who holds the plan, and under which contract and company.
    /// </summary>
    public class Associado
    {
        public string nome { get; set; }
        public string cpf { get; set; }
        public string plano { get; set; }
        public string contrato { get; set; }
        public string empresa { get; set; }
    }
}
