/*
 * Handles card payment and the stored recurring card: paying through the plan API, then reading,
 * changing and checking the brand of the saved card. Card fields are encrypted with
 * Criptografia.EncriptarInterno and sent in the query string. The read and brand calls return null
 * when the reply is not a positive success, while the change call throws. PagamentoCartao replaces
 * the shared httpRequisicao with the plan API address, so later calls on the same instance go
 * there.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using IxvoZa.Core;
using IxvoZa.Core.Http;
using IxvoZa.Core.Models;
using IxvoZa.Planos.Associado;

namespace IxvoZa.Associado.Apis
{
    public class APIPagamentoCartao : APIBase
    {

        public async Task<Boolean> PagamentoCartao(PagamentoCartaoCredito pagamentoCartaoCredito)
        {
            try
            {
                Boolean resp = false;
                // A null webApiPlano becomes an empty base address instead of null.
                httpRequisicao = new HttpRequisicao(BaseApp.configuracoes.webApiPlano??"");
                var resul = await httpRequisicao.post("/api/odontocob/pagamentocartao", "application/json", pagamentoCartaoCredito);
                ApiRetorno resultado = JsonConvert.DeserializeObject<ApiRetorno>(resul.conteudo);
                // Only verdadeiro is checked, not retornoTipo, and a refusal returns false instead
                // of throwing.
                if (resultado.verdadeiro)
                {                   
                    resp = true;
                }
                return resp;
            }
            catch (HttpException e)
            {
                throw new Exception(e.Message);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public async Task<CartaoDeCredito> RecuperaCartaoRecorrente()
        {
            try
            {
                var resp = await httpRequisicao.post("/recuperaDadosCartaoUsuario?token=" + BaseApp.usuarioLogado.tokenSessao);
                ApiRetorno resultado = JsonConvert.DeserializeObject<ApiRetorno>(resp.conteudo);
                // A reply that is not both verdadeiro and RESULT_CODE_POSITIVE yields null, not an
                // exception.
                if (resultado.verdadeiro && resultado.retornoTipo == ApiTiposRetorno.RESULT_CODE_POSITIVE)
                {
                    return JsonConvert.DeserializeObject<CartaoDeCredito>(resultado.conteudo.ToString());
                }
                return null;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public async Task<string> AlteraCartaoRecorrente(string numeroCartao, string nomeTitular, string cpfTitular, string codigoSeguranca, string validade)
        {
            try
            {
                // Each field is encrypted only when it is non-empty and is otherwise sent as an
                // empty string; '+' in the encrypted text becomes %2B because a raw plus in a
                // query string is read as a space.
                string numCardEncripto = !string.IsNullOrEmpty(numeroCartao) ? Criptografia.EncriptarInterno(numeroCartao).Replace("+", "%2B") : "";
                string nomeTitularEncripto = !string.IsNullOrEmpty(nomeTitular) ? Criptografia.EncriptarInterno(nomeTitular).Replace("+", "%2B") : "";
                string codSegurancaEncripto = !string.IsNullOrEmpty(codigoSeguranca)? Criptografia.EncriptarInterno(codigoSeguranca).Replace("+", "%2B"):"";
                string cpfTitularEncripto = !string.IsNullOrEmpty(cpfTitular)? Criptografia.EncriptarInterno(cpfTitular).Replace("+", "%2B"):"";
                string validadeEncripto = !string.IsNullOrEmpty(validade)?Criptografia.EncriptarInterno(validade).Replace("+", "%2B"): "";

                var resp = await httpRequisicao.post("/alteraDadosCartaoUsuario?token=" + BaseApp.usuarioLogado.tokenSessao + 
                                                    "&numeroCartao=" + numCardEncripto + 
                                                    "&nomeTitular=" + nomeTitularEncripto + 
                                                    "&cpfTitular=" + cpfTitularEncripto + 
                                                    "&codigoSeguranca=" + codSegurancaEncripto + 
                                                    "&validade=" + validadeEncripto );
               
                ApiRetorno resultado = JsonConvert.DeserializeObject<ApiRetorno>(resp.conteudo);
                
                // On success the server message is returned for display; any other reply throws
                // that message.
                if (resultado.verdadeiro && resultado.retornoTipo == ApiTiposRetorno.RESULT_CODE_POSITIVE)
                {
                    return resultado.mensagem;
                }
                else
                {
                    throw new Exception(resultado.mensagem);
                }
               
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        public async Task<BandeiraCartao> VerificaBandeiraCartao(string numeroCartao)
        {
            try
            {
                // The number is encrypted and escaped the same way as in AlteraCartaoRecorrente,
                // but without the empty check.
                var resp = await httpRequisicao.post("/verificaBandeiraCartao?token=" + BaseApp.usuarioLogado.tokenSessao + "&numeroCartao=" + Criptografia.EncriptarInterno(numeroCartao).Replace("+", "%2B"));
                ApiRetorno resultado = JsonConvert.DeserializeObject<ApiRetorno>(resp.conteudo);
                if (resultado.verdadeiro && resultado.retornoTipo == ApiTiposRetorno.RESULT_CODE_POSITIVE)
                {
                    return JsonConvert.DeserializeObject<BandeiraCartao>(resultado.conteudo.ToString());
                }
                return null;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }      
    }
}
