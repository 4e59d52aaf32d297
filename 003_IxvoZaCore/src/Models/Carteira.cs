namespace IxvoZa.Core.Models
{
    /// <summary>
    /// The member card as a base64 PNG image.
    /// </summary>
    public class Carteira
    {
        public string ImageBase64 { get; set; }
    }
}
