/*
 * Posts a list of question answers as JSON to a second web API and reports whether the service
 * accepted them.
 */
using Newtonsoft.Json;
using IxvoZa.Associado;
using IxvoZa.Core;
using IxvoZa.Core.Http;
using IxvoZa.Core.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace IxvoZa.Associado.Apis
{
    public class APIRespostaPergunta : APIBase
    {
        public async Task<Boolean> RespostaPerguntasAsync(List<RespostaPergunta> respostaPergunta)
        {
            try
            {
                bool resp = false;
                // Replaces the shared client with one built from the stored webApiV2 base address,
                // so this call goes to that API, and the replacement stays on this instance.
                httpRequisicao = new HttpRequisicao(Xamarin.Essentials.Preferences.Get("webApiV2", null));

                var retorno = await httpRequisicao.post("/PerguntasApp/resposta", "application/json", respostaPergunta);
                var apiRetorno = JsonConvert.DeserializeObject<ApiRetorno>(retorno.conteudo);

                if (apiRetorno.verdadeiro)
                {
                    resp = true;
                }
                // A refusal returns false rather than throwing; transport and parse errors are
                // rethrown as plain Exception with only the message.
                return resp;
            }
            catch (HttpException err)
            {
                throw new Exception(err.Message);
            }
            catch (Exception err)
            {
                throw new Exception(err.Message);
            }
        }
    }
}
