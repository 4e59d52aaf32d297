/*
 * Calls the dependent endpoints of the web API and maps their JSON replies to models. Most methods
 * send the session token and an id taken from BaseApp.usuarioLogado. They read the reply as an
 * ApiRetorno envelope, check verdadeiro and deserialize conteudo into the target type. The
 * httpRequisicao field is shared state: most methods rebuild it on the webApiV2 preference, but
 * the photo and PinSS methods use it as it stands, so their base address is whatever was last
 * assigned. Lookups rethrow errors as plain exceptions, while IncluirDependente and
 * EditarDependente fold failures into an HttpRetorno.
 */
using System;
using IxvoZa.Core.Http;
using System.Threading.Tasks;
using IxvoZa.Core.Models;
using IxvoZa.Planos.Associado;
using Xamarin.Essentials;
using Newtonsoft.Json;
using System.Net;

namespace IxvoZa.Associado.Apis
{
    public class APIDependente : APIBase
    {
        /// <summary>
        /// Fetches the dependent identified by the logged-in user's codigoDependente; the overload
        /// below is the same request with the id passed in.
        /// </summary>
        public async Task<Dependente> BuscaDependente()
        {
            try
            {
                var dependente = new Dependente();
                // A new HttpRequisicao is built on each call from the stored webApiV2 preference,
                // and it replaces the shared field that RecuperarFoto, AtualizarFoto and the PinSS
                // methods reuse.
                httpRequisicao = new HttpRequisicao(Preferences.Get("webApiV2", null));
                var resp = await httpRequisicao.post("/dependentes/buscadependente", "application/json",
                    new 
                    { 
                        token = BaseApp.usuarioLogado.tokenSessao,
                        idDependente = BaseApp.usuarioLogado.codigoDependente
                    });

                // The body is an ApiRetorno envelope: verdadeiro decides success, and conteudo
                // holds the payload, which is turned back into text with ToString before the
                // second deserialization.
                ApiRetorno resultado = JsonConvert.DeserializeObject<ApiRetorno>(resp.conteudo);

                // The record is read from conteudo on success. A refusal returns the empty
                // Dependente created above, never null.
                if (resultado.verdadeiro)
                {
                    dependente = JsonConvert.DeserializeObject<Dependente>(resultado.conteudo.ToString());
                }
                return dependente;

            }
            catch (HttpException e)
            {
                // Both catch blocks rethrow a plain Exception that carries only the original
                // message, so callers cannot catch HttpException by type.
                throw new Exception(e.Message);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Same request as the parameterless overload, but the dependent id comes from the caller
        /// instead of the session.
        /// </summary>
        public async Task<Dependente> BuscaDependente(int codigoDependente)
        {
            try
            {
                var dependente = new Dependente();
                httpRequisicao = new HttpRequisicao(Preferences.Get("webApiV2", null));
                var resp = await httpRequisicao.post("/dependentes/buscadependente", "application/json",
                    new
                    {
                        token = BaseApp.usuarioLogado.tokenSessao,
                        idDependente = codigoDependente
                    });

                ApiRetorno resultado = JsonConvert.DeserializeObject<ApiRetorno>(resp.conteudo);

                if (resultado.verdadeiro)
                {
                    dependente = JsonConvert.DeserializeObject<Dependente>(resultado.conteudo.ToString());
                }
                return dependente;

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

        /// <summary>
        /// Posts the given object as JSON to the associados endpoint and never reads the body, so
        /// finishing without an exception is the only outcome this method reports.
        /// </summary>
        public async Task AtualizaDependente(object associado)
        {
            try
            {
                httpRequisicao = new HttpRequisicao(Preferences.Get("webApiV2", null));
                await httpRequisicao.post("/associados", "application/json", associado);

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

        /// <summary>
        /// Never throws: the server's HttpRetorno is returned as is, and any exception becomes a
        /// BadRequest result whose conteudo is the exception message, so callers must check status.
        /// </summary>
        public async Task<HttpRetorno> IncluirDependente(IncluirDependente dependente)
        {
            HttpRetorno resp = new HttpRetorno();
            
            try
            {
                httpRequisicao = new HttpRequisicao(Preferences.Get("webApiV2", null));
                resp = await httpRequisicao.post("/Dependentes/Incluir", "application/json", dependente);               
            }
            catch (Exception e)
            {
                resp = new HttpRetorno { status = HttpStatusCode.BadRequest, conteudo = e.Message };
            }

            return resp;
        }

        /// <summary>
        /// Uses the httpRequisicao field without rebuilding it, so the request goes to whatever
        /// base address that field holds at call time, for example the webApiV2 address after an
        /// earlier BuscaDependente on the same instance.
        /// </summary>
        public async Task<string> RecuperarFoto()
        {
            try
            {
                var resp = await httpRequisicao.post("/recuperarfoto", "application/json",
                new { token = BaseApp.usuarioLogado.tokenSessao, idDependente = BaseApp.usuarioLogado.codigoDependente });

                var resultado = JsonConvert.DeserializeObject<ApiRetorno>(resp.conteudo);

                // On success the payload comes back as text, or null when conteudo is null; a
                // refusal throws the server message, which the outer catch wraps again.
                if (resultado.verdadeiro)
                {
                    return resultado.conteudo?.ToString();
                }
                else
                {
                    throw new Exception(resultado.mensagem);
                }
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

        public async Task<string> AtualizarFoto(string fotoBase64)
        {
            try
            {
                // Sends the photo as a base64 string along with the session token and the
                // logged-in dependent id, on the same reused field as RecuperarFoto.
                var resp = await httpRequisicao.post("/atualizarfoto", "application/json",
                new { token = BaseApp.usuarioLogado.tokenSessao, idDependente = BaseApp.usuarioLogado.codigoDependente, fotoBase64 = fotoBase64 });
               
                var resultado = JsonConvert.DeserializeObject<ApiRetorno>(resp.conteudo);

                if (resultado.verdadeiro)
                {
                    return resultado.conteudo?.ToString();
                }
                else
                {
                    throw new Exception(resultado.mensagem);
                }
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

        /// <summary>
        /// Queries waiting periods with a GET that carries the token and id in the query string;
        /// there is only a general catch, so every failure surfaces as a plain Exception with the
        /// original message.
        /// </summary>
        public async Task<string> Carencia(int idDependente)
        {
            try
            {
                httpRequisicao = new HttpRequisicao(Preferences.Get("webApiV2", null));
                var resp = await httpRequisicao.get($"/dependentes/carenciaAtendimento?token={BaseApp.usuarioLogado.tokenSessao}&idDependente={idDependente}");

                ApiRetorno resultado = JsonConvert.DeserializeObject<ApiRetorno>(resp.conteudo);

                if (resultado.verdadeiro)
                {
                    return resultado.conteudo?.ToString();
                }
                else
                {
                    throw new Exception(resultado.mensagem);
                }
            }          
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        public async Task<HttpRetorno> EditarDependente(DependenteEditar dependente)
        {
            HttpRetorno resp = new HttpRetorno();

            try
            {
                httpRequisicao = new HttpRequisicao(Preferences.Get("webApiV2", null));
                resp = await httpRequisicao.post("/Dependentes/EditarDependenteApp", "application/json", dependente);
            }
            catch (Exception e)
            {
                resp = new HttpRetorno { status = HttpStatusCode.BadRequest, conteudo = e.Message };
            }

            return resp;
        }

        /// <summary>
        /// Posts with no body and the token in the query string, and expects an Associado payload;
        /// a refusal throws retornoMensagem rather than mensagem.
        /// </summary>
        public async Task<IxvoZa.Core.Models.Associado> portalPinSS()
        {
            var resp = await httpRequisicao.post("/portal?token=" + BaseApp.usuarioLogado.tokenSessao);
            ApiRetorno resultado = JsonConvert.DeserializeObject<ApiRetorno>(resp.conteudo);
            if (resultado.verdadeiro)
            {
                return JsonConvert.DeserializeObject<IxvoZa.Core.Models.Associado>(resultado.conteudo.ToString());
            }
            throw new Exception(resultado.retornoMensagem);
        }

        /// <summary>
        /// Counterpart of portalPinSS for the logged-in dependent, deserializing conteudo as a
        /// Dependente.
        /// </summary>
        public async Task<Dependente> dependentePinSS()
        {
            var resp = await httpRequisicao.post($"/dependenteBusca?token={BaseApp.usuarioLogado.tokenSessao}&idDependente={BaseApp.usuarioLogado.codigoDependente}");
            ApiRetorno resultado = JsonConvert.DeserializeObject<ApiRetorno>(resp.conteudo);
            if (resultado.verdadeiro)
            {
                return JsonConvert.DeserializeObject<Dependente>(resultado.conteudo.ToString());
            }
            throw new Exception(resultado.retornoMensagem);
        }
    }
}
