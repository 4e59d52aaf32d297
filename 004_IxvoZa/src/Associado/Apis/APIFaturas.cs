/*
 * Wraps the invoice endpoints: listing, the boleto digitable line and PDF, Pix, e-mail and SMS
 * delivery, the overdue check and the status of one installment. Most calls post to the shared
 * httpRequisicao with the session token and their parameters in the query string. They parse the
 * ApiRetorno envelope and either deserialize conteudo or throw its mensagem. The SMS call instead
 * rebuilds the field on the configured webApiV2 address, which later calls on the same instance
 * then also use.
 */
using IxvoZa.Core;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using IxvoZa.Core.Http;
using IxvoZa.Core.Models;
using IxvoZa.Planos.Associado;
using Newtonsoft.Json;

namespace IxvoZa.Associado.Apis
{
    public class APIFaturas : APIBase
    {
        /// <summary>
        /// Returns the invoices only when verdadeiro is set and the result type is
        /// RESULT_CODE_POSITIVE; any other reply, including a success of another type, yields null
        /// rather than an exception, so callers must check for null.
        /// </summary>
        public async Task<List<Fatura>> recuperar()
        {
            var resp = await httpRequisicao.post("/faturas?token=" + BaseApp.usuarioLogado.tokenSessao);
            ApiRetorno resultado = JsonConvert.DeserializeObject<ApiRetorno>(resp.conteudo);
            if (resultado.verdadeiro && resultado.retornoTipo == ApiTiposRetorno.RESULT_CODE_POSITIVE)
            {
                List<Fatura> faturas = JsonConvert.DeserializeObject<List<Fatura>>(resultado.conteudo.ToString());

                faturas.ForEach((item) => {
                    Fatura.Item itemsFaturas = new Fatura.Item();
               });

                return faturas;
            }
            else
            {
                return null;
            }

        }

        public async Task<string> recuperarLinhaDigitavel(int faturaId, string vencimento)
        {
            var resp = await httpRequisicao.post($"/boleto?token={BaseApp.usuarioLogado.tokenSessao}&idParcela={faturaId}&vencimento={vencimento}");
            ApiRetorno resultado = JsonConvert.DeserializeObject<ApiRetorno>(resp.conteudo);
            // Any verdadeiro reply succeeds here regardless of retornoTipo, and the digitable line
            // comes back as text.
            if (resultado.verdadeiro)
            {
                return resultado.conteudo.ToString();
            }
            else
            {
                throw new Exception(resultado.mensagem);

            }
        }

        public async Task<Boleto> recuperarBoletoPDF(int parcela, string vencimento)
        {
            var resp = await httpRequisicao.post($"/boletoPDF?token={BaseApp.usuarioLogado.tokenSessao}&parcela={parcela}&vencimento={vencimento}");
            ApiRetorno resultado = JsonConvert.DeserializeObject<ApiRetorno>(resp.conteudo);
            // The PDF needs RESULT_CODE_POSITIVE as well as verdadeiro; otherwise the server
            // message is thrown.
            if (resultado.verdadeiro && resultado.retornoTipo == ApiTiposRetorno.RESULT_CODE_POSITIVE)
            {
                return JsonConvert.DeserializeObject<Boleto>(resultado.conteudo.ToString());
            }
            else
            {
                throw new Exception(resultado.mensagem);

            }
        }

        /// <summary>
        /// Returns only the Pix copy-and-paste text, while recuperarPixCompleto deserializes the
        /// full Pix object for the same installment id.
        /// </summary>
        public async Task<string> recuperarPixCopia(int faturaId)
        {
            var resp = await httpRequisicao.post($"/pix?token={BaseApp.usuarioLogado.tokenSessao}&idParcela={faturaId}");
            ApiRetorno resultado = JsonConvert.DeserializeObject<ApiRetorno>(resp.conteudo);
            if (resultado.verdadeiro)
            {
                return resultado.conteudo.ToString();
            }
            else
            {
                throw new Exception(resultado.mensagem);

            }
        }


        public async Task<Pix> recuperarPixCompleto(int faturaId)
        {
            var resp = await httpRequisicao.post($"/pixCompleto?token={BaseApp.usuarioLogado.tokenSessao}&idParcela={faturaId}");
            ApiRetorno resultado = JsonConvert.DeserializeObject<ApiRetorno>(resp.conteudo);
            if (resultado.verdadeiro)
            {
                return JsonConvert.DeserializeObject<Pix>(resultado.conteudo.ToString());
            }
            else
            {
                throw new Exception(resultado.mensagem);

            }
        }

        /// <summary>
        /// Sends the boleto by e-mail; on success the server's message, not conteudo, is returned
        /// for display.
        /// </summary>
        public async Task<string> enviarEmailLinhaDigitavel(string vencimento, string linhaDigitavel)
        {
            var resp = await httpRequisicao.post("/enviarEmailFatura?token=" + BaseApp.usuarioLogado.tokenSessao + "&data=" + vencimento + "&codigoBarra=" + linhaDigitavel);
            ApiRetorno resultado = JsonConvert.DeserializeObject<ApiRetorno>(resp.conteudo);
            if (resultado.verdadeiro)
            {
                return resultado.mensagem.ToString();
            }
            else
            {
                throw new Exception(resultado.mensagem);
            }
        }

        /// <summary>
        /// Returns false when the server refuses, but any exception, whether from the network or
        /// from parsing, becomes one fixed Portuguese message.
        /// </summary>
        public async Task<bool> enviarSmsCodigoDeBarras(string telefone, string linhaDigitavel, string dataVencimento)
        {
            try
            {
                httpRequisicao = new HttpRequisicao(BaseApp.configuracoes.webApiV2);
                // Slashes in the due date become hyphens, so a dd/MM/yyyy value is sent as
                // dd-MM-yyyy.
                var resp = await httpRequisicao.get($"/codigodebarras/sms?telefone={telefone}&codigoDeBarras={linhaDigitavel}&dataVencimento={dataVencimento.Replace("/","-")}");
                ApiRetorno resultado = JsonConvert.DeserializeObject<ApiRetorno>(resp.conteudo);
                if (resultado.verdadeiro)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                throw new Exception("Erro a processar sua solicitação, tente novamente em instantes");
            }
            
        }

        /// <summary>
        /// Returns the whole ApiRetorno envelope on success so callers can read its fields; a
        /// refusal throws mensagem, which the catch wraps again.
        /// </summary>
        public async Task<ApiRetorno> verificaSeAssociadoPossuiParcelaAtrasada()
        {
            try
            {
                var resp = await httpRequisicao.post($"/verificaSeAssociadoPossuiParcelaAtrasada?token=" + BaseApp.usuarioLogado.tokenSessao);
                ApiRetorno resultado = JsonConvert.DeserializeObject<ApiRetorno>(resp.conteudo);
                if (resultado.verdadeiro)
                {
                    return resultado;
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

        public async Task<Fatura> buscaSituacaoParcela(int idParcela)
        {
            try
            {
                var resp = await httpRequisicao.post($"/buscaSituacaoParcela?token=" + BaseApp.usuarioLogado.tokenSessao + $"&idParcela=" + idParcela);
                ApiRetorno resultado = JsonConvert.DeserializeObject<ApiRetorno>(resp.conteudo);
                // A success with a null conteudo counts as a failure and throws the server
                // message.
                if (resultado.verdadeiro && resultado.conteudo != null)
                {
                    return JsonConvert.DeserializeObject<Fatura>(resultado.conteudo.ToString());                   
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
    }
}
