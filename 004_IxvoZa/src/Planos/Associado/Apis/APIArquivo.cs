/*
 * Fetches the utility files available to the logged-in session. It posts the session token, reads
 * the reply as an ApiRetorno envelope and deserializes its conteudo into a list of Arquivo.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using IxvoZa.Core;
using IxvoZa.Core.Models;
using IxvoZa.Associado.Apis;
using ApiRetorno = IxvoZa.Associado.Apis.ApiRetorno;

namespace IxvoZa.Planos.Associado.Apis
{
    public class APIArquivo : APIBase
    {
        public async Task<List<Arquivo>> buscaArquivosUtilitarios()
        {
            try
            {
                var httpRetorno = await httpRequisicao.post("/buscaArquivosUtilitarios?token=" + BaseApp.usuarioLogado.tokenSessao);

                var retorno = JsonConvert.DeserializeObject<ApiRetorno>(httpRetorno.conteudo);

                var list = new List<Arquivo>();
                // A negative reply yields an empty list rather than an error. Failures in the
                // request or in parsing reach the catch instead.
                if (retorno.verdadeiro)
                {
                    list = JsonConvert.DeserializeObject<List<Arquivo>>(retorno.conteudo.ToString());
                }

                return list;
            }
            catch (Exception ex)
            {
                // Rethrows with only the original message, so callers always get a plain Exception
                // whatever the inner exception type was.
                throw new Exception(ex.Message);
            }
        }
    }
}
