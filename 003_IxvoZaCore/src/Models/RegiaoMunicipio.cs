namespace IxvoZa.Core.Models
{
    /// <summary>
    /// Classe que representa distritos ou regionais.
    /// </summary>
    public class RegiaoMunicipio
    {
        /// <summary>
        /// Identifier of the district or regional area.
        /// </summary>
        public int Id { get; set; }

        public string Nome { get; set; }
    }
}
