/*
 * Loads the GrauParentesco list with a GET to the webApiV2 service, passing the session token with
 * tipoToken=0. It then unwraps the ApiRetorno envelope.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using IxvoZa.Associado.Apis;
using IxvoZa.Core;
using IxvoZa.Core.Http;
using IxvoZa.Core.Models;
using APIBase = IxvoZa.Associado.Apis.APIBase;
using ApiRetorno = IxvoZa.Associado.Apis.ApiRetorno;

namespace IxvoZa.Planos.Associado.Apis
{
    public class APIGrauParentesco : APIBase
    {
        public async Task<List<GrauParentesco>> Parentescos()
        {
            var url = "/GrauParentesco?token=" + BaseApp.usuarioLogado.tokenSessao + "&tipoToken=0";

            // Replaces the inherited httpRequisicao with one built on webApiV2 before the GET, so
            // this request goes to that service. The field keeps the new instance afterwards.
            httpRequisicao = new HttpRequisicao(BaseApp.configuracoes.webApiV2);
            var httpRetorno = await httpRequisicao.get(url);
            
            var retorno = JsonConvert.DeserializeObject<ApiRetorno>(httpRetorno.conteudo);

            if (retorno.verdadeiro)
            {
                return JsonConvert.DeserializeObject<List<GrauParentesco>>(retorno.conteudo.ToString());
            }

            // A null mensagem becomes an empty exception message.
            throw new System.Exception(retorno.mensagem ?? "");
        }
    }
}
