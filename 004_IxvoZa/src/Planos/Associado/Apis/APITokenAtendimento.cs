/*
 * Wraps two service calls about a dependent's attendance token, both authenticated by the
 * logged-in user's session token in the query string. buscaTokenAtendimento unwraps the ApiRetorno
 * envelope into a TokenAtendimento, and geraTokenAtendimento reports the envelope's success flag.
 */
using IxvoZa.Associado.Apis;
using IxvoZa.Core;
using IxvoZa.Core.Models;
using System;
using System.Threading.Tasks;

namespace IxvoZa.Planos.Associado.Apis
{
    public class APITokenAtendimento : APIBase
    {
        /// <summary>
        /// Returns null both when the service reports failure and when it succeeds with no content.
        /// Otherwise the content is turned back into JSON text with ToString and deserialized a
        /// second time as TokenAtendimento.
        /// </summary>
        public async Task<TokenAtendimento> buscaTokenAtendimento(int codigoDependente)
        {
            try
            {
                var httpRetorno = await httpRequisicao.post($"/buscaTokenAtendimento?token={BaseApp.usuarioLogado.tokenSessao}&codigoDependente={codigoDependente}");

                ApiRetorno retorno = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiRetorno>(httpRetorno.conteudo);

                if (retorno.verdadeiro)
                {
                    if (retorno.conteudo != null)
                    {
                        return Newtonsoft.Json.JsonConvert.DeserializeObject<TokenAtendimento>(retorno.conteudo.ToString());
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
            catch (Core.Http.HttpException exc)
            {
                // HTTP errors are rethrown as a plain Exception carrying only the message, so
                // callers must catch Exception rather than HttpException.
                throw new Exception(exc.Message);
            }
        }

        public async Task<bool> geraTokenAtendimento(int codigoDependente)
        {
            try
            {
                var httpRetorno = await httpRequisicao.post($"/geraTokenAtendimento?token={BaseApp.usuarioLogado.tokenSessao}&codigoDependente={codigoDependente}");

                // A response with no body counts as failure and yields false.
                if (httpRetorno.conteudo != null)
                {
                    var retorno = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiRetorno>(httpRetorno.conteudo);
                    return retorno.verdadeiro;
                }

                return false;
            }
            catch (Core.Http.HttpException exc)
            {
                throw new Exception(exc.Message);
            }
        }
    }
}
