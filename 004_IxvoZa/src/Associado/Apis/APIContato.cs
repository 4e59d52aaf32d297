/*
 * Reads, deactivates and adds contacts. The operator's contact list goes through the inherited
 * client with the session token. The dependent's contacts, deactivation and inclusion first
 * rebuild httpRequisicao from the stored webApiV2 base, which also redirects later calls on the
 * same instance. The read calls turn a null content into an empty list and throw with the server's
 * message on failure.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using IxvoZa.Core.Http;
using IxvoZa.Core.Models;
using IxvoZa.Planos.Associado;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace IxvoZa.Associado.Apis
{
    public class APIContato : APIBase
    {
        /// <summary>
        /// Contatos da operadora (telefone, WhatsApp, e-mail, site)
        /// </summary>
        public async Task<List<Contato>> Contato()
        {
            var result = await httpRequisicao.post($"/contato?token={BaseApp.usuarioLogado.tokenSessao}");

            var apiRetorno = JsonConvert.DeserializeObject<ApiRetorno>(result.conteudo);

            if (apiRetorno.verdadeiro)
            {
                return apiRetorno.conteudo == null ? new List<Contato>() : JsonConvert.DeserializeObject<List<Contato>>(apiRetorno.conteudo.ToString());
            }
            throw new Exception(apiRetorno.mensagem);
        }

        /// <summary>
        /// Contatos cadastrados do dependente, da origem informada
        /// </summary>
        public async Task<List<ContatoCompleto>> Contatos(int idDependente, int tipo)
        {
            httpRequisicao = new HttpRequisicao(Preferences.Get("webApiV2", null));
            // The token is read with ?., so with no logged user the query goes out with an empty
            // token instead of throwing here.
            var result = await httpRequisicao.get($"/contatos?token={BaseApp.usuarioLogado?.tokenSessao}&idDependente={idDependente}&tipo={tipo}");

            var apiRetorno = JsonConvert.DeserializeObject<ApiRetorno>(result.conteudo);

            if (apiRetorno.verdadeiro)
            {
                return apiRetorno.conteudo == null ? new List<ContatoCompleto>() : JsonConvert.DeserializeObject<List<ContatoCompleto>>(apiRetorno.conteudo.ToString());
            }
            throw new Exception(apiRetorno.mensagem);
        }

        public async Task<string> DesativarContato(int codigo)
        {
            httpRequisicao = new HttpRequisicao(Preferences.Get("webApiV2", null));
            // Here the token and code travel in a JSON body rather than the query, and success
            // returns the server's message for display.
            var result = await httpRequisicao.post("/contatos/desativar", "application/json", new { token = BaseApp.usuarioLogado.tokenSessao, codigo });

            var apiRetorno = JsonConvert.DeserializeObject<ApiRetorno>(result.conteudo);

            if (apiRetorno.verdadeiro)
            {
                return apiRetorno.mensagem;
            }
            throw new Exception(apiRetorno.mensagem);
        }

        /// <summary>
        /// Same error contract as APIDependente.IncluirDependente: a failure comes back as a
        /// BadRequest HttpRetorno rather than thrown.
        /// </summary>
        public async Task<HttpRetorno> IncluirContato(ContatoCompleto contato)
        {
            // Building the client sits inside the try, so its failures also come back as a
            // BadRequest result.
            try
            {
                httpRequisicao = new HttpRequisicao(Preferences.Get("webApiV2", null));
                // The raw HttpRetorno is returned without reading the ApiRetorno envelope, so the
                // caller has to check status and content itself.
                return await httpRequisicao.post($"/contatos?token={BaseApp.usuarioLogado.tokenSessao}", "application/json", contato);
            }
            catch (Exception e)
            {
                return new HttpRetorno { status = System.Net.HttpStatusCode.BadRequest, conteudo = e.Message };
            }
        }
    }
}
