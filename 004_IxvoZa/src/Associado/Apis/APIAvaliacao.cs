/*
 * Sends consultation ratings and asks the server which services skip rating pushes, whether the
 * app rating should be requested, and stores the user's answer. The methods share the
 * HttpRequisicao inherited from APIBase. Avaliar replaces it with one built from the webApiV2
 * preference, so every later call on the same instance goes to that address. Avaliar turns a
 * refused reply into false; the other methods throw an Exception with the envelope message.
 */
using Newtonsoft.Json;
using IxvoZa.Core;
using IxvoZa.Core.Http;
using IxvoZa.Core.Models;
using IxvoZa.Planos.Associado;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace IxvoZa.Associado.Apis
{
    public class APIAvaliacao : APIBase
    {       
        public async Task<bool> Avaliar(AvaliacaoConsulta avaliacaoConsulta)
        {
            try
            {
                bool resp = false;

                // Assigning the inherited field, not a local, makes the switch to webApiV2 last
                // for this instance; a missing preference gives null as the base address.
                httpRequisicao = new HttpRequisicao(Preferences.Get("webApiV2", null));

                // The rating object is sent as a JSON body instead of in the query string.
                var result = await httpRequisicao.post($"/consulta", "application/json", avaliacaoConsulta);


                var apiRetorno = JsonConvert.DeserializeObject<ApiRetorno>(result.conteudo);

                // A refused rating gives false rather than an exception.
                if (apiRetorno.verdadeiro)
                {
                    resp = true;
                }

                return resp;
            }
            catch (HttpException ex)
            {
                // Both catch blocks rethrow a plain Exception holding only the message, so callers
                // cannot tell HTTP errors from other errors by type.
                throw new Exception(ex.Message);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }           
        }

        public async Task<List<int>> buscaServicoQueNaoRecebePushAvaliacao()
        {
            var result = await httpRequisicao.post($"/buscaServicoQueNaoRecebePushAvaliacao?token={BaseApp.usuarioLogado.tokenSessao}");

            var apiRetorno = JsonConvert.DeserializeObject<ApiRetorno>(result.conteudo);

            if (apiRetorno.verdadeiro)
            {
                List<int> lstRetorno = new List<int>();
                if (apiRetorno.conteudo != null)
                {
                    lstRetorno = JsonConvert.DeserializeObject<List<int>>(apiRetorno.conteudo.ToString());
                }
                return lstRetorno;
            }
            else
            {
                throw new Exception(apiRetorno.mensagem);
            }
        }

        /// <summary>
        /// Success needs both isTrue and a dataObject; a successful reply without data also throws,
        /// using whatever message it carries.
        /// </summary>
        public async Task<AvaliacaoApp> exigeEnvioAvaliacaoApp(int qtdMesesEnvioAvaliacaoApp)
        {
            var result = await httpRequisicao.post($"/exigeEnvioAvaliacaoApp?token={BaseApp.usuarioLogado.tokenSessao}&qtdMeses={qtdMesesEnvioAvaliacaoApp}");

            var apiRetorno = JsonConvert.DeserializeObject<ApiRetorno>(result.conteudo);

            if (apiRetorno.verdadeiro && apiRetorno.conteudo != null)
            {
                return JsonConvert.DeserializeObject<AvaliacaoApp>(apiRetorno.conteudo.ToString());                
            }
            else
            {
                throw new Exception(apiRetorno.mensagem);
            }
        }

        public async Task<string> salvarDadosUsuario(bool reenvio)
        {
            // reenvio is written into the query as True or False.
            var result = await httpRequisicao.post($"/salvarDadosAvaliacaoAppUsuario?token={BaseApp.usuarioLogado.tokenSessao}&reenvio={reenvio}");

            var apiRetorno = JsonConvert.DeserializeObject<ApiRetorno>(result.conteudo);

            if (apiRetorno.verdadeiro)
            {
                // Returns null when the server confirms without data, and otherwise returns
                // dataObject as text.
                string retorno = null;
                if (apiRetorno.conteudo != null)
                {
                    retorno = apiRetorno.conteudo.ToString();                        
                }
                return retorno;
            }
            else
            {
                throw new Exception(apiRetorno.mensagem);
            }
        }
    }
}
