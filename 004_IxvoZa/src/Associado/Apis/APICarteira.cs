/*
 * Wraps two server calls for the member card. Each posts with the logged user's session token and
 * reads the ApiRetorno envelope. It then returns the content or throws with the server's message.
 */
using System;
using System.Threading.Tasks;
using IxvoZa.Core.Models;
using IxvoZa.Planos.Associado;
using Newtonsoft.Json;

namespace IxvoZa.Associado.Apis
{
    public class APICarteira : APIBase
    {
        /// <summary>
        /// Busca a carteirinha do dependente (imagem em base64)
        /// </summary>
        public async Task<Carteira> Carteiras(int dependenteId)
        {
            // The dependent id goes in the query string next to the token, and
            // BaseApp.usuarioLogado must be set before calling.
            var result = await httpRequisicao.post($"/carteira?token={BaseApp.usuarioLogado.tokenSessao}&idDependente={dependenteId}");

            var apiRetorno = JsonConvert.DeserializeObject<ApiRetorno>(result.conteudo);

            if (apiRetorno.verdadeiro)
            {
                return JsonConvert.DeserializeObject<Carteira>(apiRetorno.conteudo.ToString());
            }
            throw new Exception(apiRetorno.mensagem);
        }

        /// <summary>
        /// Informa se o usuário logado é responsável por outros beneficiários
        /// </summary>
        public async Task<bool> IsResponsavel()
        {
            var result = await httpRequisicao.post($"/isResponsavel?token={BaseApp.usuarioLogado.tokenSessao}");

            var apiRetorno = JsonConvert.DeserializeObject<ApiRetorno>(result.conteudo);

            if (apiRetorno.verdadeiro)
            {
                // The content is cast straight to bool, so a success envelope must carry a boolean
                // value there.
                return (bool)apiRetorno.conteudo;
            }
            throw new Exception(apiRetorno.mensagem);
        }
    }
}
