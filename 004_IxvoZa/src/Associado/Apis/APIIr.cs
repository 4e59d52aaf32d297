/*
 * Retrieves income-tax data from the shared httpRequisicao: the list of available years wrapped in
 * an Ir, and the content for one year as text.
 */
using System;
using System.Collections.Generic;
using IxvoZa.Core.Http;
using IxvoZa.Core.Models;
using IxvoZa.Planos.Associado;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Net;

namespace IxvoZa.Associado.Apis
{
    public class APIIr : APIBase
    {
        public async Task<Ir> Irs()
        {
            var resp = await httpRequisicao.post("/impostoAno?token=" + BaseApp.usuarioLogado.tokenSessao);
            ApiRetorno resultado = JsonConvert.DeserializeObject<ApiRetorno>(resp.conteudo);
            if (resultado.verdadeiro)
            {
                // A success with no content throws the server message, or a default text when that
                // message is null or empty.
                if (resultado.conteudo != null)
                {
                   return new Ir { ImpostosAnos = JsonConvert.DeserializeObject<List<string>>(resultado.conteudo.ToString())};
                }
                else
                {
                    throw new Exception(!string.IsNullOrEmpty(resultado.mensagem) ? resultado.mensagem : "Nenhuma informação para listagem");
                }
            }
            // Any refusal throws the text "BadRequest" and drops the server message; IrAsync does
            // the same.
            throw new Exception($"{HttpStatusCode.BadRequest}");
        }

        public async Task<string> IrAsync(int ano)
        {
            var resp = await httpRequisicao.post($"/imposto?token={BaseApp.usuarioLogado.tokenSessao}&ano={ano}");
            ApiRetorno resultado = JsonConvert.DeserializeObject<ApiRetorno>(resp.conteudo);
            if (resultado.verdadeiro)
            {
                // Here a null conteudo throws mensagem as it is, with no default text.
                if (resultado.conteudo == null)
                {
                    throw new Exception(resultado.mensagem);
                }
                return resultado.conteudo.ToString();
            }
            throw new Exception($"{HttpStatusCode.BadRequest}");
        }
    }
}
