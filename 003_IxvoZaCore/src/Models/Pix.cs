/*
 * Holds pixId, cdParcela and the QR code both as text and as base64.
 */
namespace IxvoZa.Core.Models
{
    public class Pix
    {
        public string pixId { get; set; }
        public int cdParcela { get; set; }
        public string qrCodeTexto { get; set; }
        public string qrCodeBase64 { get; set; }
    }
}
