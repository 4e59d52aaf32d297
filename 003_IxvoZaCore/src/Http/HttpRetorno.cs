using System.Net;

namespace IxvoZa.Core.Http
{
    /// <summary>
    /// A server reply: its status and its raw body.
    /// </summary>
    public class HttpRetorno
    {
        public HttpStatusCode status { get; set; }
        public string conteudo { get; set; }
    }
}
