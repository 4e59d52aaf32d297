/*
 * Builds each request from the base address plus a path and sends it through one HttpClient shared
 * by every instance. The get and post overloads all pass their request to enviar. enviar disposes
 * the request and response, reads the body as text, and returns it with the status, or throws
 * HttpException when the status is not a success.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace IxvoZa.Core.Http
{
    /// <summary>
    /// Calls the web API at one base address; the path of each call, query included, is appended
    /// to it. A reply outside 2xx is thrown as HttpException, so callers only read the good ones.
    /// </summary>
    public class HttpRequisicao
    {
        /// <summary>
        /// Static, so all instances reuse one client and its connections rather than creating a
        /// client per call.
        /// </summary>
        private static readonly HttpClient cliente = new HttpClient();
        private readonly string baseUrl;

        public HttpRequisicao(string baseUrl)
        {
            this.baseUrl = baseUrl;
        }

        public Task<HttpRetorno> get(string url)
        {
            return enviar(new HttpRequestMessage(HttpMethod.Get, baseUrl + url));
        }

        public Task<HttpRetorno> post(string url)
        {
            return enviar(new HttpRequestMessage(HttpMethod.Post, baseUrl + url));
        }

        public Task<HttpRetorno> post(string url, string contentType, object body)
        {
            return post(url, null, contentType, body);
        }

        public Task<HttpRetorno> post(string url, Dictionary<string, string> headers, string contentType, object body)
        {
            // The body is always serialized as JSON; contentType only labels the content.
            var requisicao = new HttpRequestMessage(HttpMethod.Post, baseUrl + url)
            {
                Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, contentType)
            };
            if (headers != null)
            {
                foreach (var header in headers)
                    requisicao.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }
            return enviar(requisicao);
        }

        private async Task<HttpRetorno> enviar(HttpRequestMessage requisicao)
        {
            using (requisicao)
            using (var resposta = await cliente.SendAsync(requisicao).ConfigureAwait(false))
            {
                // The body is read before the status check, so the thrown HttpException also
                // carries the server's error text.
                var retorno = new HttpRetorno
                {
                    status = resposta.StatusCode,
                    conteudo = await resposta.Content.ReadAsStringAsync().ConfigureAwait(false)
                };
                if (!resposta.IsSuccessStatusCode)
                    throw new HttpException(retorno);
                return retorno;
            }
        }
    }
}
