/*
 * Pairs a url with the versao string that goes with it.
 */
namespace IxvoZa.Core.Models
{
    public class Lgpd
    {
        public string url { get; set; }
        public string versao { get; set; }
    }
}
