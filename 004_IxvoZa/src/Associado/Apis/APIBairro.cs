/*
 * Fetches the neighbourhoods of the city given by model.Id and returns them sorted by name. On a
 * refused reply it ignores the server's message and throws an Exception whose text is the name of
 * HttpStatusCode.BadRequest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using IxvoZa.Core.Models;
using Newtonsoft.Json;
using IxvoZa.Planos.Associado;

namespace IxvoZa.Associado.Apis
{
    public class APIBairro : APIBase
    {
        /// <summary>
        /// Método que busca os bairros de um municipio
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<List<Bairro>> Bairros(Cidade model)
        {
            var result = await httpRequisicao.post($"/bairro?token={BaseApp.usuarioLogado.tokenSessao}&municipio={model.Id}");

            var apiRetorno = JsonConvert.DeserializeObject<ApiRetorno>(result.conteudo);

            if (apiRetorno.verdadeiro)
            {
                // OrderBy compares Nome with the default string comparer, which follows the
                // current culture; a successful reply without dataObject throws on ToString.
                return JsonConvert.DeserializeObject<List<Bairro>>(apiRetorno.conteudo.ToString()).OrderBy(x => x.Nome).ToList();
            }
            else
            {
                throw new Exception($"{HttpStatusCode.BadRequest}");
            }
        }
    }
}
