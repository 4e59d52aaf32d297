/*
 * Sends a password-change request and returns true on success; a refusal throws the service's
 * message, so false is never returned.
 */
using Newtonsoft.Json;
using IxvoZa.Associado;
using IxvoZa.Core;
using IxvoZa.Core.Models;
using System;
using System.Threading.Tasks;

namespace IxvoZa.Associado.Apis
{
    public class APITrocaSenha : APIBase
    {
        public async Task<bool> TrocaSenha(TrocaSenha trocaSenha)
        {
            bool ok = false;

            // The passwords travel in the JSON body, never in the address, which logs keep.
            var retorno = await httpRequisicao.post("/alterarSenha", "application/json", trocaSenha);
            var apiRetorno = JsonConvert.DeserializeObject<ApiRetorno>(retorno.conteudo);

            if(apiRetorno.verdadeiro)
            {
                ok = true;
            }
            else
            {
                // No catch here, so HTTP and JSON errors reach the caller unchanged.
                throw new Exception(apiRetorno.mensagem);
            }

            return ok;
        }
    }
}
