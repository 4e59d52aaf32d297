/*
 * Calls the two-factor token service before login, so every request carries
 * BaseApp.tokenSessaoSemLogin instead of a logged-in session token. It offers three operations:
 * sending a token to the dependent's email and phone, fetching a token by its code, and validating
 * a token id against the dependent's CPF. Each method posts its parameters in the query string and
 * reads the ApiRetorno envelope. HTTP errors are rethrown as plain exceptions that keep only the
 * message.
 */
using IxvoZa.Associado.Apis;
using IxvoZa.Core.Models;
using System;
using System.Threading.Tasks;

namespace IxvoZa.Planos.Associado.Apis
{
    public class APITokenAutenticacao2Fatores:APIBase
    {
        /// <summary>
        /// As with the attendance-token lookup, this returns null for a failed envelope or empty
        /// content. Otherwise it deserializes the content's JSON text as TokenAutenticacao2Fatores.
        /// </summary>
        public async Task<TokenAutenticacao2Fatores> buscaTokenAutenticacao2Fatores(int codigoDependente, string codigoToken)
        {
            try
            {
                var httpRetorno = await httpRequisicao.post($"/buscaTokenAutenticacao2Fatores?tokenSessao={BaseApp.tokenSessaoSemLogin}&codigoDependente={codigoDependente}&codigoToken={codigoToken}");

                ApiRetorno retorno = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiRetorno>(httpRetorno.conteudo);

                if (retorno.verdadeiro)
                {
                    if (retorno.conteudo != null)
                    {
                        return Newtonsoft.Json.JsonConvert.DeserializeObject<TokenAutenticacao2Fatores>(retorno.conteudo.ToString());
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
                throw new Exception(exc.Message);
            }
        }

        /// <summary>
        /// Parentheses and hyphens are stripped from the phone before escaping, but spaces are kept
        /// and escaped. For example, "(11) 1234-5678" becomes "11 12345678" and is sent as
        /// "11%2012345678". Both email and celular must be non-null, since Replace and
        /// EscapeDataString are called on them.
        /// </summary>
        public async Task<bool> enviarTokenAutenticacao2Fatores(int codigoDependente, int codigoAssociado, string email, string celular)
        {
            try
            {
                // Email and phone are escaped, so characters such as '+' or '&' stay in their values.
                Core.Http.HttpRetorno httpRetorno = await httpRequisicao.post($"/enviarTokenAutenticacao2Fatores?tokenSessao={BaseApp.tokenSessaoSemLogin}" +
                                                                              $"&codigoDependente={codigoDependente}" +
                                                                              $"&codigoAssociado={codigoAssociado}" +
                                                                              $"&email={Uri.EscapeDataString(email)}" +
                                                                              $"&celular={Uri.EscapeDataString(celular.Replace("(", "").Replace(")", "").Replace("-", ""))}");
                // A response with no body counts as the token not being sent.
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
        public async Task<bool> validarTokenAutenticacao2Fatores(int codigoDependente, int idToken, string cpfDependente)
        {
            try
            {
                var httpRetorno = await httpRequisicao.post($"/validarTokenAutenticacao2Fatores?tokenSessao={BaseApp.tokenSessaoSemLogin}&codigoDependente={codigoDependente}&idToken={idToken}" +
                                                            $"&cpfDependente={cpfDependente}");

                ApiRetorno retorno = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiRetorno>(httpRetorno.conteudo);

                // The token is valid only when the call succeeded and the content's text is "true"
                // in any letter case. Content True gives true, while false, null or any other text
                // gives false.
                return retorno.verdadeiro && (retorno.conteudo != null) && "true".Equals(retorno.conteudo.ToString(), StringComparison.InvariantCultureIgnoreCase);
            }
            catch (Core.Http.HttpException exc)
            {
                throw new Exception(exc.Message);
            }
        }
    }
}
