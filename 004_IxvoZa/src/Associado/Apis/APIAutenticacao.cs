/*
 * Handles login, switching the active associate, first-access validation, contact checks and
 * updates, logout, menu information and screen-access logging against the web API. Each method
 * posts a query string and parses the reply as an ApiRetorno envelope. It then returns the message
 * or the deserialized dataObject, or throws an Exception with the envelope text. Most calls read
 * the session token from BaseApp.usuarioLogado. autenticarUsuario, mensagemPrimeiroAcesso and both
 * validarUsuario overloads do not read it. atualizarContato falls back to a fixed token when no
 * user is logged in. Free-text values are percent-encoded through escaparValor.
 */
using IxvoZa.Planos.Associado;
using IxvoZa.Core.Models;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Essentials;
using IxvoZa.Core;
using Newtonsoft.Json;
using System.Linq;
using System.Collections.Generic;
using IxvoZa.Core.Http;

namespace IxvoZa.Associado.Apis
{
    public class APIAutenticacao : APIBase
    {
        /// <summary>
        /// Método que realiza a comunicação com a webapi, do login de um associado
        /// </summary>
        public async Task<Usuario> autenticarUsuario(string login, string senha, string listaEmpresa = "", int idAppConfiguracao = 0)
        {
            // The device id comes from the platform implementation of IDispositivo registered with
            // DependencyService.
            var deviceId = DependencyService.Get<Core.IDispositivo>().id;
            // devicetypeid is 1 on iOS and 2 on any other platform, and platformid is 1 on tablets
            // and 2 otherwise. Login, password, device id and company list are escaped; an empty
            // company list is sent with no value.
            var result = await httpRequisicao.post($"/autenticacaov2?cpf={escaparValor(login)}&senha={escaparValor(senha)}&deviceid={escaparValor(deviceId)}&devicetypeid={(DeviceInfo.Platform == DevicePlatform.iOS ? 1 : 2)}&platformid={(DeviceInfo.Idiom == DeviceIdiom.Tablet ? 1 : 2)}&versao={BaseApp.versao}&listaEmpresa={escaparValor(listaEmpresa)}&idAppConfiguracao={idAppConfiguracao}");

            var apiRetorno = JsonConvert.DeserializeObject<ApiRetorno>(result.conteudo);

            if (apiRetorno.verdadeiro)
            {
                // A successful login must carry the user in dataObject; if it is null, the
                // ToString call throws.
                Usuario usuario = JsonConvert.DeserializeObject<Usuario>(apiRetorno.conteudo.ToString());

                if (!string.IsNullOrEmpty(usuario.planos))
                {
                    // planos is read as alternating id and name tokens split on ':' and '/'. For
                    // example, "10:Plano A/10:Plano B/12:Plano C" gives 10, Plano A, 10, Plano B,
                    // 12, Plano C.
                    var items = usuario.planos.Split(new char[] { ':', '/' }, StringSplitOptions.RemoveEmptyEntries);

                    int itemKey = 0;
                    int itemKeyAnterior = 0;
                    for (int i = 0; i < items.Length; i++)
                    {
                        // Each pass consumes two tokens: a numeric associate id, which int.Parse
                        // rejects with FormatException if it is not a number, and then the name
                        // after it. With an odd token count, the second read runs past the array
                        // and throws.
                        itemKey = int.Parse(items[i]);
                        i++;
                        var itemValue = items[i];

                        // An entry is added only when its id differs from the one just before it.
                        // In the example, 10 with Plano B is skipped and the list holds 10 and 12;
                        // repeats that are not adjacent are still added.
                        if (itemKey != itemKeyAnterior)
                        {
                            usuario.listaPlanos.Add(new Usuario.AssociadoPlanos { associadoId = itemKey, planoNome = itemValue });
                        }

                        itemKeyAnterior = itemKey;
                    }
                }

                return usuario;
            }
            else
            {
                // Login refusals use resultMessage as the exception text, where the other methods
                // use message.
                throw new Exception(apiRetorno.retornoMensagem);
            }
        }

        /// <summary>
        /// Método que realiza a comunicação com a webapi, de associado prara dependente
        /// </summary>
        public async Task<Dependente> alterarUsuario(string token, int associadoId)
        {
            // The switch to the associate must succeed before the dependent list is read with the
            // same token.
            var result = await httpRequisicao.post($"/alterarassociado?token={token}&associado={associadoId}");

            var apiRetorno = JsonConvert.DeserializeObject<ApiRetorno>(result.conteudo);

            if (apiRetorno.verdadeiro)
            {
                // The literal true is interpolated as True in the semClassificacaoAns parameter.
                var resultDependentesList = await httpRequisicao.post($"/dependenteLista?token={token}&semClassificacaoAns={true}");

                var apiRetornoDependentesList = JsonConvert.DeserializeObject<ApiRetorno>(resultDependentesList.conteudo);

                // This second reply is judged only by its dataObject. A missing one returns null,
                // and an empty list also gives null through FirstOrDefault.
                if (apiRetornoDependentesList.conteudo == null) return null;

                List<Dependente> lst = JsonConvert.DeserializeObject<List<Dependente>>(apiRetornoDependentesList.conteudo.ToString());

                return lst.FirstOrDefault();
            }
            else
            {
                throw new Exception(apiRetorno.mensagem);
            }
        }

        /// <summary>
        /// Método que realiza a comunicação com a webapi, de associado prara dependente
        /// </summary>
        public async Task<List<Dependente>> alterarUsuarioList(string token, int associadoId)
        {
            // Performs the same switch as alterarUsuario, but requests the dependent list without
            // semClassificacaoAns and returns all of it.
            var result = await httpRequisicao.post($"/alterarassociado?token={token}&associado={associadoId}");

            var apiRetorno = JsonConvert.DeserializeObject<ApiRetorno>(result.conteudo);

            if (apiRetorno.verdadeiro)
            {
                var resultDependentesList = await httpRequisicao.post($"/dependenteLista?token={token}");

                var apiRetornoDependentesList = JsonConvert.DeserializeObject<ApiRetorno>(resultDependentesList.conteudo);

                // A refused second reply throws its message; a reply with no dataObject gives an
                // empty list.
                if (!apiRetornoDependentesList.verdadeiro) throw new Exception(apiRetornoDependentesList.mensagem);

                if (apiRetornoDependentesList.conteudo == null) return new List<Dependente>();

                return JsonConvert.DeserializeObject<List<Dependente>>(apiRetornoDependentesList.conteudo.ToString());
            }
            else
            {
                throw new Exception(apiRetorno.mensagem);
            }
        }

        /// <summary>
        /// Método que realiza a comunicação com a webapi, e recupera a mensagem de primeiro acesso usada na tela FormLoginPage
        /// </summary>
        public async Task<string> mensagemPrimeiroAcesso()
        {
            // No token is sent, so this call can run before anyone has logged in.
            var result = await httpRequisicao.post($"/mensagemPrimeiroAcesso");

            var apiRetorno = JsonConvert.DeserializeObject<ApiRetorno>(result.conteudo);

            if (apiRetorno.verdadeiro)
            {
                return apiRetorno.mensagem;
            }
            else
            {
                throw new Exception(apiRetorno.mensagem);
            }
        }

        /// <summary>
        /// Método que recupera os dependentes de um usuario
        /// </summary>
        /// <returns></returns>
        public async Task<List<Dependente>> recuperarDependentes()
        {
            var result = await httpRequisicao.post($"/dependenteLista?token={BaseApp.usuarioLogado.tokenSessao}");

            var apiRetorno = JsonConvert.DeserializeObject<ApiRetorno>(result.conteudo);

            if (apiRetorno.verdadeiro)
            {
                List<Dependente> lstRetorno = new List<Dependente>();
                if (apiRetorno.conteudo != null)
                {
                    lstRetorno = JsonConvert.DeserializeObject<List<Dependente>>(apiRetorno.conteudo.ToString());
                }
                return lstRetorno;
            }
            else
            {
                throw new Exception(apiRetorno.mensagem);
            }
        }

        /// <summary>
        /// Método para verificar se exige atualização do contato (Email ou Telefone)
        /// </summary>
        /// <returns></returns>
        public async Task<bool> exigeAtualizacaoContato(int idDependente = 0)
        {
            // The associate id is sent only when the logged user's kinship code is 1. A null code
            // counts as 0, so any other or missing code sends 0.
            int? idUsuario = BaseApp.usuarioLogado.codigoGrauParentesco.GetValueOrDefault() == 1 ? BaseApp.usuarioLogado.codigoUsuario : 0;

            // A null DiasIntervaloAtualizacaoContatos setting is sent as 0.
            var result = await httpRequisicao.post($"/ExigeAtualizarContato?token={BaseApp.usuarioLogado.tokenSessao}&diasIntervaloAtualizacao={BaseApp.configuracoes.ConfigApp.DiasIntervaloAtualizacaoContatos.GetValueOrDefault()}&idDependente={idDependente}&idAssociado={idUsuario}");

            var apiRetorno = JsonConvert.DeserializeObject<ApiRetorno>(result.conteudo);

            if (apiRetorno.verdadeiro)
            {
                // dataObject is read as a JSON array of booleans and only its first element
                // decides the result; an empty array makes the index throw
                // ArgumentOutOfRangeException.
                List<bool> lstRetorno = JsonConvert.DeserializeObject<List<bool>>(apiRetorno.conteudo.ToString());
                return lstRetorno[0];
            }
            else
            {
                throw new Exception(apiRetorno.mensagem);
            }
        }

        /// <summary>
        /// Método para atualizar o email e telefone
        /// </summary>
        /// <returns></returns>
        public async Task<string> atualizarContato(string email, string telefone, int idDependente = 0, string telefone2 = "", string telefoneResidencial = "", string telefoneComercial = "", string whatsapp = "", int cdAssociado = 0)
        {
            // With no logged user, the literal token primeiroAcesso is sent in place of a session
            // token.
            string token = BaseApp.usuarioLogado != null ? BaseApp.usuarioLogado.tokenSessao : "primeiroAcesso";
            // Every text value is escaped, and idDependente and cdAssociado are sent as 0 when not
            // given.
            var result = await httpRequisicao.post($"/AtualizarContato?token={escaparValor(token)}&telefone={escaparValor(telefone)}&email={escaparValor(email)}&idDependente={idDependente}&telefone2={escaparValor(telefone2)}&telefoneResidencial={escaparValor(telefoneResidencial)}&telefoneComercial={escaparValor(telefoneComercial)}&whatsapp={escaparValor(whatsapp)}&cdAssociado={cdAssociado}");

            var apiRetorno = JsonConvert.DeserializeObject<ApiRetorno>(result.conteudo);

            if (apiRetorno.verdadeiro)
            {
                return apiRetorno.mensagem;
            }
            else
            {
                throw new Exception(apiRetorno.mensagem);
            }
        }

        /// <summary>
        /// Método que realiza a desconecção do usuario logado
        /// </summary>
        public async Task<string> desconectarUsuario()
        {
            var result = await httpRequisicao.post($"/desconectar?token={BaseApp.usuarioLogado.tokenSessao}");

            var apiRetorno = JsonConvert.DeserializeObject<ApiRetorno>(result.conteudo);

            if (apiRetorno.verdadeiro)
            {
                return apiRetorno.mensagem;
            }
            else
            {
                throw new Exception(apiRetorno.mensagem);
            }
        }

        /// <summary>
        /// Método que recupera as permissões menu do usuario logado
        /// </summary>
        public async Task<Informacoes> recuperarInformacao()
        {
            var result = await httpRequisicao.post($"/informacoes?token={BaseApp.usuarioLogado.tokenSessao}");

            var apiRetorno = JsonConvert.DeserializeObject<ApiRetorno>(result.conteudo);

            if (apiRetorno.verdadeiro)
            {
                // A successful reply without dataObject makes ToString throw instead of returning
                // null.
                return JsonConvert.DeserializeObject<Informacoes>(apiRetorno.conteudo.ToString());
            }
            else
            {
                throw new Exception(apiRetorno.mensagem);
            }
        }

        /// <summary>
        /// Método que realiza a comunicação com a webapi, validar os dados do primeiro Acesso
        /// </summary>
        public async Task<bool> validarUsuario(string login, DateTime dataNascimento, string primeiroNome = "", string nomeCompleto = "")
        {
            // The birth date goes out as year-month-day with hyphens, and names that are not
            // supplied go out empty.
            var result = await httpRequisicao.post($"/validarUsuario?login={escaparValor(login)}&datanascimento={dataNascimento:yyyy-MM-dd}&primeiroNome={escaparValor(primeiroNome)}&nomeCompleto={escaparValor(nomeCompleto)}");

            var apiRetorno = JsonConvert.DeserializeObject<ApiRetorno>(result.conteudo);

            if (apiRetorno.verdadeiro)
            {
                // dataObject is cast straight to bool. This works when the JSON value is a
                // boolean, which Newtonsoft keeps as a boxed bool, and throws InvalidCastException
                // for anything else.
                return (bool)apiRetorno.conteudo;
            }
            else
            {
                throw new Exception(apiRetorno.mensagem);
            }
        }

        /// <summary>
        /// Método que valida os dados do usuario do novo serviço de primeiro acesso
        /// </summary>
        /// <param name="login"></param>
        /// <param name="dataNascimento"></param>
        /// <param name="nomeCompleto"></param>
        /// <returns></returns>
        public async Task<Dependente> validarUsuario(string login, DateTime dataNascimento, string nomeCompleto, bool primeiroAcesso, string nomeDaMae = "")
        {
            // These two values are escaped directly with Uri.EscapeDataString instead of
            // escaparValor, so a null name throws ArgumentNullException before any request; an
            // empty one stays empty.
            nomeCompleto = Uri.EscapeDataString(nomeCompleto);
            nomeDaMae = Uri.EscapeDataString(nomeDaMae);

            // In this overload primeiroNome is always sent empty, and the flag is written as True
            // or False.
            var result = await httpRequisicao.post($"/validarUsuario?login={escaparValor(login)}&datanascimento={dataNascimento:yyyy-MM-dd}&primeiroNome={string.Empty}&nomeCompleto={nomeCompleto}&primeiroAcesso={primeiroAcesso}&nomeDaMae={nomeDaMae}");

            var apiRetorno = JsonConvert.DeserializeObject<ApiRetorno>(result.conteudo);

            if (apiRetorno.verdadeiro)
            {
                return JsonConvert.DeserializeObject<Dependente>(apiRetorno.conteudo.ToString());
            }
            else
            {
                throw new Exception(apiRetorno.mensagem);
            }
        }

        /// <summary>
        /// Percent-encodes one query value; null and empty both give an empty string, and for
        /// example "a b&amp;c" becomes "a%20b%26c".
        /// </summary>
        private static string escaparValor(string valor)
        {
            return string.IsNullOrEmpty(valor) ? string.Empty : Uri.EscapeDataString(valor);
        }

        /// <summary>
        /// Because this is async void, callers cannot await it or see its outcome; the request
        /// finishes on its own after the caller moves on.
        /// </summary>
        public async void registrarAcesso(int paginaId)
        {
            try
            {
                var result = await httpRequisicao.post($"/acessoTela?token={BaseApp.usuarioLogado.tokenSessao}&tela={paginaId}");

                var apiRetorno = JsonConvert.DeserializeObject<ApiRetorno>(result.conteudo);
            }
            catch (Exception e)
            {
                // Any failure, including a null logged user, is written to the console and is not
                // rethrown.
                Console.WriteLine(e);
            }
        }
    }
}
