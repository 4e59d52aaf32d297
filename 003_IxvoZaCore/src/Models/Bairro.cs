namespace IxvoZa.Core.Models
{
    /// <summary>
    /// District of a city, for the provider network search.
    /// </summary>
    public class Bairro
    {
        public int Id { get; set; }
        public string Nome { get; set; }
    }
}
