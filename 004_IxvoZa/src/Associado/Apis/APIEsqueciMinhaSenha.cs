/*
 * Starts the forgotten-password flow for a CPF and turns the server reply into an
 * EsqueciMinhaSenha with a message and a title, or into an exception.
 */
using IxvoZa.Core;
using System;
using IxvoZa.Core.Http;
using IxvoZa.Core.Models;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace IxvoZa.Associado.Apis
{
    public class APIEsqueciMinhaSenha : APIBase
    {
       
        public async Task<EsqueciMinhaSenha> EsqueciSenha(string cpf, bool botaoWhatsapp = false, bool primeiroAcesso = false, int cdDependente = 0, int cdAssociado = 0)
        {
            var resp = await httpRequisicao.post($"/esqueciMinhaSenha?id={cpf}&primeiroAcesso={primeiroAcesso}&cdDependente={cdDependente}&cdAssociado={cdAssociado}");
            ApiRetorno resultado = JsonConvert.DeserializeObject<ApiRetorno>(resp.conteudo);
            // A reply that reports failure but carries exactly the e-mail-sent message is still
            // treated as success.
            if (resultado.verdadeiro || resultado.mensagem == "Você receberá um e-mail em instantes.")
            {
                EsqueciMinhaSenha esqueciMinhaSenha = new EsqueciMinhaSenha()
                {
                    Message = resultado.mensagem,
                    Titulo = resultado.titulo
                };
                return esqueciMinhaSenha;
            }
            
            // botaoWhatsapp is never sent to the server; it only lets a no-data reply come back as
            // a result titled "botaoWhatsapp" instead of an exception, for example botaoWhatsapp
            // true together with RESULT_CODE_NO_DATA.
            if (botaoWhatsapp && resultado.retornoTipo == ApiTiposRetorno.RESULT_CODE_NO_DATA)
            {
                EsqueciMinhaSenha esqueciMinhaSenha = new EsqueciMinhaSenha()
                {
                    Message = resultado.mensagem,
                    Titulo = "botaoWhatsapp"
                };
                return esqueciMinhaSenha;
            }
            
            throw new Exception(resultado.mensagem);
        }
    }
}
