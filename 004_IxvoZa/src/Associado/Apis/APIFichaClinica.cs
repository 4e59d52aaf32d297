/*
 * Loads a dependent's clinical record as Utilizacoes, either from the token-based endpoint on the
 * shared field or from the webApiV2 GET endpoint. Both accept a reply only when verdadeiro is set
 * and conteudo is present, and otherwise throw the server message.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using IxvoZa.Core.Http;
using IxvoZa.Core.Models;
using IxvoZa.Planos.Associado;

namespace IxvoZa.Associado.Apis
{
    public class APIFichaClinica : APIBase
    {
        public async Task<Utilizacoes> fichaClinica()
        {
            var resp = await httpRequisicao.post($"/fichaClinicadependente?token={BaseApp.usuarioLogado.tokenSessao}&iddependente={BaseApp.usuarioLogado.codigoDependente}");
            ApiRetorno resultado = JsonConvert.DeserializeObject<ApiRetorno>(resp.conteudo);
            if (resultado.verdadeiro && resultado.conteudo != null)
            {
                return JsonConvert.DeserializeObject<Utilizacoes>(resultado.conteudo.ToString());
            }
            else
            {
                throw new Exception(resultado.mensagem);
            }
        }

        public async Task<Utilizacoes> fichaClinicaV2(string cpfDependente = "", int idDependente = 0)
        {
            try
            {
                httpRequisicao = new HttpRequisicao(Xamarin.Essentials.Preferences.Get("webApiV2", null));
                // An id of zero or less falls back to the session's codigoDependente:
                // fichaClinicaV2("", 0) asks for the logged-in dependent, while fichaClinicaV2("",
                // 42) asks for dependent 42.
                int? iddependente = idDependente > 0 ? idDependente : BaseApp.usuarioLogado.codigoDependente;

                // No session token is sent here, and an empty cpfDependente still goes out as an
                // empty parameter.
                var resp = await httpRequisicao.get($"/dependentes/fichaclinica?idDependente={iddependente}&cpfDependente={cpfDependente}");
                
                ApiRetorno resultado = JsonConvert.DeserializeObject<ApiRetorno>(resp.conteudo);

                if (resultado.verdadeiro && resultado.conteudo != null)
                {
                    return JsonConvert.DeserializeObject<Utilizacoes>(resultado.conteudo.ToString());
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
