/*
 * Holds a company's nomeFantasia and razaoSocial together with its sac and ans strings.
 */
namespace IxvoZa.Core.Models
{
	public class Pin
    {
		public string nomeFantasia { get; set; }
		public string razaoSocial { get; set; }
		public string sac { get; set; }
		public string ans { get; set; }
		private string disqueAns { get; set; }
		private string siteAns { get; set; }
		private string siteFiscalizacao { get; set; }
	}
}
