namespace IxvoZa.Core.Models
{
    /// <summary>
    /// Whether the app rating may be asked for; dataUltimoEnvio is null until the member first rates.
    /// </summary>
    public class AvaliacaoApp
    {
        public bool liberarEnvio { get; set; }
        public string dataUltimoEnvio { get; set; }
    }
}
