/*
 * Fetches a state's municipalities for a specialty with the session token and returns them sorted
 * by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using IxvoZa.Core.Models;
using IxvoZa.Planos.Associado;
using Newtonsoft.Json;

namespace IxvoZa.Associado.Apis
{
    public class APICidade : APIBase
    {
        /// <summary>
        /// Método que busca os municípios de uma UF que atendem a especialidade (0 = todas)
        /// </summary>
        public async Task<List<Cidade>> Cidades(Uf uf, int especialidadeId)
        {
            var result = await httpRequisicao.post($"/municipio?token={BaseApp.usuarioLogado.tokenSessao}&uf={uf.Id}&especialidade={especialidadeId}");

            var apiRetorno = JsonConvert.DeserializeObject<ApiRetorno>(result.conteudo);

            if (apiRetorno.verdadeiro)
            {
                // Sorting by Nome here gives callers alphabetical order whatever order the server
                // uses.
                return JsonConvert.DeserializeObject<List<Cidade>>(apiRetorno.conteudo.ToString()).OrderBy(x => x.Nome).ToList();
            }
            // Unlike the other calls, a failure throws with the text "BadRequest" instead of the
            // server's message.
            throw new Exception($"{HttpStatusCode.BadRequest}");
        }
    }
}
