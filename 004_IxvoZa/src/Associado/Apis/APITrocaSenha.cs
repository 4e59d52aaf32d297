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

            trocaSenha.SenhaAtual = System.Uri.EscapeDataString(trocaSenha.SenhaAtual);
            trocaSenha.SenhaNova = System.Uri.EscapeDataString(trocaSenha.SenhaNova);

            var retorno = await httpRequisicao.post("/alterarSenha?cpf=" + trocaSenha.Cpf + "&senhaAtual=" + trocaSenha.SenhaAtual + "&senhaNova=" + trocaSenha.SenhaNova);
            var apiRetorno = JsonConvert.DeserializeObject<ApiRetorno>(retorno.conteudo);

            if(apiRetorno.verdadeiro)
            {
                ok = true;
            }
            else
            {
                throw new Exception(apiRetorno.mensagem);
            }

            return ok;
        }
    }
}
