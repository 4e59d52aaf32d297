/*
 * Wraps the scheduling endpoints of the web API. Each public method posts a query-string request
 * that carries the logged user's session token, then reads the reply as an ApiRetorno envelope. On
 * success it converts the envelope's dataObject, or returns its message. On failure it throws a
 * plain Exception. The list methods return an empty list when a successful reply has no data. The
 * later methods take the ids of dependents, specialties, places, clinics and times that the
 * earlier lookups return. All calls share the HttpRequisicao set up by APIBase.
 */
using System;
using System.Collections.Generic;
using IxvoZa.Planos.Associado;
using IxvoZa.Core.Models;
using Newtonsoft.Json;
using IxvoZa.Core;
using System.Threading.Tasks;
using System.Globalization;

namespace IxvoZa.Associado.Apis
{
    /// <summary>
    /// Esta classe é a responsável pela comunicação da API da agenda
    /// </summary>
    public class APIAgenda : APIBase
    {
        /// <summary>
        /// Método para buscar dependentes que poder efetuar um agendamento
        /// </summary>
        /// <returns></returns>
        public async Task<List<AgendaDependente>> recuperarDependentes()
        {
            // BaseApp.usuarioLogado must be set before any method here is called; if it is null,
            // reading the token throws before a request is sent.
            var result = await httpRequisicao.post($"/marcacaoDepententes?token={BaseApp.usuarioLogado.tokenSessao}");

            // The raw body is always read as the common envelope first; its isTrue flag, not the
            // HTTP result, decides below whether data is returned or an exception is thrown.
            var apiRetorno = JsonConvert.DeserializeObject<ApiRetorno>(result.conteudo);

            if (apiRetorno.verdadeiro)
            {
                // The list starts empty, so a successful reply without dataObject gives the caller
                // an empty list rather than null.
                List<AgendaDependente> lstRetorno = new List<AgendaDependente>();
                if (apiRetorno.conteudo != null)
                {
                    // dataObject is typed as object, so after the first parse it holds a JSON
                    // token; ToString turns it back into JSON text, which is parsed again into the
                    // typed list.
                    lstRetorno = JsonConvert.DeserializeObject<List<AgendaDependente>>(apiRetorno.conteudo.ToString());
                }
                return lstRetorno;
            }
            else
            {
                // A refused reply reaches the caller as a plain Exception whose text is the
                // server's message field.
                throw new Exception(apiRetorno.mensagem);
            }
        }

        /// <summary>
        /// Método para buscar especialidade
        /// </summary>
        /// <param name="dependenteId"></param>
        /// <returns></returns>
        public async Task<List<AgendaEspecialidade>> recuperarEspecialidade(int dependenteId)
        {
            // The dependent id decides which specialties the server returns; it is sent as
            // idDependente.
            var result = await httpRequisicao.post($"/marcacaoEspecialidade?token={BaseApp.usuarioLogado.tokenSessao}&idDependente={dependenteId}");

            var apiRetorno = JsonConvert.DeserializeObject<ApiRetorno>(result.conteudo);

            if (apiRetorno.verdadeiro)
            {
                List<AgendaEspecialidade> lstRetorno = new List<AgendaEspecialidade>();
                if (apiRetorno.conteudo != null)
                {
                    lstRetorno = JsonConvert.DeserializeObject<List<AgendaEspecialidade>>(apiRetorno.conteudo.ToString());
                }
                return lstRetorno;
            }
            else
            {
                throw new Exception(apiRetorno.mensagem);
            }
        }

        /// <summary>
        /// Método que recupera todos os estados
        /// </summary>
        /// <returns></returns>
        public async Task<List<AgendaEstado>> recuperarEstados()
        {
            // Only the session token is sent, so the list of states does not depend on any earlier
            // choice.
            var result = await httpRequisicao.post($"/marcacaoUF?token={BaseApp.usuarioLogado.tokenSessao}");

            var apiRetorno = JsonConvert.DeserializeObject<ApiRetorno>(result.conteudo);

            if (apiRetorno.verdadeiro)
            {
                List<AgendaEstado> lstRetorno = new List<AgendaEstado>();
                if (apiRetorno.conteudo != null)
                {
                    lstRetorno = JsonConvert.DeserializeObject<List<AgendaEstado>>(apiRetorno.conteudo.ToString());
                }
                return lstRetorno;
            }
            else
            {
                throw new Exception(apiRetorno.mensagem);
            }
        }

        /// <summary>
        /// Método que recupera as cidades de um estado
        /// </summary>
        /// <param name="estadoId"></param>
        /// <param name="especialidadeId"></param>
        /// <returns></returns>
        public async Task<List<AgendaCidade>> recuperarCidades(int estadoId, int? especialidadeId)
        {
            // The query is built without the path so that the optional filter can be appended. For
            // estadoId 35 and no specialty it is token=…&uf=35; with specialty 7 it gains
            // &especialidadeId=7.
            var urlFiltro = $"token={BaseApp.usuarioLogado.tokenSessao}&uf={estadoId}";
            // A null specialty leaves the parameter out entirely instead of sending it with an
            // empty value.
            if(especialidadeId != null)
            {
                urlFiltro += $"&especialidadeId={especialidadeId}";
            }

            var result = await httpRequisicao.post($"/marcacaoMunicipio?{urlFiltro}");

            var apiRetorno = JsonConvert.DeserializeObject<ApiRetorno>(result.conteudo);

            if (apiRetorno.verdadeiro)
            {
                List<AgendaCidade> lstRetorno = new List<AgendaCidade>();
                if (apiRetorno.conteudo != null)
                {
                    lstRetorno = JsonConvert.DeserializeObject<List<AgendaCidade>>(apiRetorno.conteudo.ToString());
                }
                return lstRetorno;
            }
            else
            {
                throw new Exception(apiRetorno.mensagem);
            }
        }

        /// <summary>
        /// Método que recupera os bairros de uma cidade
        /// </summary>
        /// <param name="cidadeId"></param>
        /// <param name="especialidadeId"></param>
        /// <returns></returns>
        public async Task<List<AgendaBairro>> recuperarBairros(int cidadeId, int? especialidadeId)
        {
            // Unlike recuperarCidades, this string already starts with the path, so it is posted
            // as it stands once the optional specialty filter has been added.
            var urlFiltro = $"/marcacaoBairro?token={BaseApp.usuarioLogado.tokenSessao}&municipio={cidadeId}";
            if (especialidadeId != null)
            {
                urlFiltro += $"&especialidadeId={especialidadeId}";
            }

            // The city id goes out as municipio, the same parameter name that
            // recuperarRedeAtendimento uses for the city.
            var result = await httpRequisicao.post(urlFiltro);

            var apiRetorno = JsonConvert.DeserializeObject<ApiRetorno>(result.conteudo);

            if (apiRetorno.verdadeiro)
            {
                List<AgendaBairro> lstRetorno = new List<AgendaBairro>();
                if (apiRetorno.conteudo != null)
                {
                    lstRetorno = JsonConvert.DeserializeObject<List<AgendaBairro>>(apiRetorno.conteudo.ToString());
                }
                return lstRetorno;
            }
            else
            {
                throw new Exception(apiRetorno.mensagem);
            }
        }

        /// <summary>
        /// Método que recupera todos os horários marcados de um dependente
        /// </summary>
        /// <param name="dependenteId"></param>
        /// <returns></returns>
        public async Task<List<AgendaHorario>> recuperarHorariosMarcados(int dependenteId)
        {
            // Returns the times already booked for the dependent; their ids are what desmarcar and
            // confirmarHorario expect as horarioId.
            var result = await httpRequisicao.post($"/marcacaoHorarios?token={BaseApp.usuarioLogado.tokenSessao}&idDependente={dependenteId}");

            var apiRetorno = JsonConvert.DeserializeObject<ApiRetorno>(result.conteudo);

            if (apiRetorno.verdadeiro)
            {
                List<AgendaHorario> lstRetorno = new List<AgendaHorario>();
                if (apiRetorno.conteudo != null)
                {
                    lstRetorno = JsonConvert.DeserializeObject<List<AgendaHorario>>(apiRetorno.conteudo.ToString());
                }
                return lstRetorno;
            }
            else
            {
                throw new Exception(apiRetorno.mensagem);
            }
        }

        /// <summary>
        /// Retorno de uma string que seria o resultado de uma operação de desmarcar
        /// </summary>
        /// <param name="dependenteId"></param>
        /// <param name="horarioId"></param>
        /// <returns></returns>
        public async Task<string> desmarcar(int dependenteId, int horarioId)
        {
            // The booking is identified by both the dependent id and the time id.
            var result = await httpRequisicao.post($"/desmarcar?token={BaseApp.usuarioLogado.tokenSessao}&idDependente={dependenteId}&idHorario={horarioId}");

            var apiRetorno = JsonConvert.DeserializeObject<ApiRetorno>(result.conteudo);

            if (apiRetorno.verdadeiro)
            {
                // On success the result is the server's message text; any dataObject in the reply
                // is ignored.
                return apiRetorno.mensagem.ToString();
            }
            else
            {
                throw new Exception(apiRetorno.mensagem);
            }
        }

        /// <summary>
        /// Retorno de uma string que corresponderia se um agendamento foi confirmado
        /// </summary>
        /// <param name="dependenteId"></param>
        /// <param name="horarioId"></param>
        /// <returns></returns>
        public async Task<string> confirmarHorario(int dependenteId, int horarioId)
        {
            // Uses the same dependent and time pair as desmarcar, and likewise returns the message
            // or throws it.
            var result = await httpRequisicao.post($"/confirmarHorario?token={BaseApp.usuarioLogado.tokenSessao}&idDependente={dependenteId}&idHorario={horarioId}");

            var apiRetorno = JsonConvert.DeserializeObject<ApiRetorno>(result.conteudo);

            if (apiRetorno.verdadeiro)
            {
                return apiRetorno.mensagem.ToString();
            }
            else
            {
                throw new Exception(apiRetorno.mensagem);
            }
        }

        /// <summary>
        /// Método que recupera a rede de atendimento disponível para marcação
        /// </summary>
        /// <param name="dependenteId"></param>
        /// <returns></returns>
        public async Task<List<AgendaRedeAtendimento>> recuperarRedeAtendimento(int dependenteId, int especialidadeId, int estadoId, int cidadeId, int bairroId, int centroCustoId, DateTime dataInicial, DateTime dataFinal, string latitude = "", string longitude = "")
        {
            // Both dates are formatted month first with hyphens through the current culture, so
            // the ninth of February becomes 02-09 followed by the year. Latitude and longitude
            // default to empty strings, which sends those parameters with no value.
            var result = await httpRequisicao.post($"/marcarConsulta?token={BaseApp.usuarioLogado.tokenSessao}&idDependente={dependenteId}&uf={estadoId}&municipio={cidadeId}&especialidade={especialidadeId}&dataInicial={dataInicial:MM-dd-yyyy}&dataFinal={dataFinal:MM-dd-yyyy}&bairro={bairroId}&centroCusto={centroCustoId}&latitude={latitude}&longitude={longitude}");

            var apiRetorno = JsonConvert.DeserializeObject<ApiRetorno>(result.conteudo);

            if (apiRetorno.verdadeiro)
            {
                List<AgendaRedeAtendimento> lstRetorno = new List<AgendaRedeAtendimento>();
                if (apiRetorno.conteudo != null)
                {
                    lstRetorno = JsonConvert.DeserializeObject<List<AgendaRedeAtendimento>>(apiRetorno.conteudo.ToString());
                }
                return lstRetorno;
            }
            else
            {
                throw new Exception(apiRetorno.mensagem);
            }
        }

        /// <summary>
        /// Lists the free times of one professional at one clinic on a single day. clinicaId is
        /// sent as idFilial and funcionarioId as idFuncionario.
        /// </summary>
        public async Task<List<AgendaRedeAtendimentoHorario>> recuperarRedeAtendimentoHorarios(int dependenteId, int especialidadeId, int clinicaId, int funcionarioId, DateTime data)
        {
            // The invariant culture keeps the '/' date separator a literal slash whatever the
            // device culture, so the ninth of February becomes 02/09 followed by the year.
            var result = await httpRequisicao.post($"/marcarConsultaHorarios?token={BaseApp.usuarioLogado.tokenSessao}&idDependente={dependenteId}&especialidade={especialidadeId}&idFilial={clinicaId}&idFuncionario={funcionarioId}&data={data.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture)}");

            var apiRetorno = JsonConvert.DeserializeObject<ApiRetorno>(result.conteudo);

            if (apiRetorno.verdadeiro)
            {
                List<AgendaRedeAtendimentoHorario> lstRetorno = new List<AgendaRedeAtendimentoHorario>();
                if (apiRetorno.conteudo != null)
                {
                    lstRetorno = JsonConvert.DeserializeObject<List<AgendaRedeAtendimentoHorario>>(apiRetorno.conteudo.ToString());
                }
                return lstRetorno;
            }
            else
            {
                throw new Exception(apiRetorno.mensagem);
            }
        }

        /// <summary>
        /// Books a time for a dependent under a specialty. Like desmarcar, it returns the server's
        /// message on success and throws it on refusal.
        /// </summary>
        public async Task<string> marcar(int dependenteId, int horarioId, int especialidadeId)
        {
            var result = await httpRequisicao.post($"/marcar?token={BaseApp.usuarioLogado.tokenSessao}&idDependente={dependenteId}&idHorario={horarioId}&especialidade={especialidadeId}");

            var apiRetorno = JsonConvert.DeserializeObject<ApiRetorno>(result.conteudo);

            if (apiRetorno.verdadeiro)
            {
                return apiRetorno.mensagem.ToString();
            }
            else
            {
                throw new Exception(apiRetorno.mensagem);
            }
        }
    }
}
