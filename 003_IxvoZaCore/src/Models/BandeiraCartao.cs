namespace IxvoZa.Core.Models
{
    /// <summary>
    /// Card brand found by the server; the logo image is its name in lower case plus "_logo".
    /// </summary>
    public class BandeiraCartao
    {
        public string ds_bandeira { get; set; }
    }
}
