/*
 * Turns an HttpRetorno into an exception. StatusCode passes its status through. Message parses its
 * conteudo as an HttpErro JSON body and returns mensagem. If parsing or reading fails, for example
 * on non-JSON text or a JSON null, it returns the raw conteudo instead.
 */
using Newtonsoft.Json;
using System;
using System.Net;

namespace IxvoZa.Core.Http
{
    public class HttpException : Exception
    {
        private HttpRetorno httpRetorno;
        public HttpStatusCode StatusCode
        {
            get
            {
                return httpRetorno.status;
            }
        }
        public override string Message
        {
            get
            {
                try
                {
                    return JsonConvert.DeserializeObject<HttpErro>(httpRetorno.conteudo).mensagem;
                }
                catch
                {
                    return httpRetorno.conteudo;
                }
            }
        }
        public HttpException(HttpRetorno httpRetorno)
        {
            this.httpRetorno = httpRetorno;
        }
    }
}
