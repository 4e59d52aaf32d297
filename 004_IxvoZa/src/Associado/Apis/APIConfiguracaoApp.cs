/*
 * Downloads the app settings for one configuration id and returns them, throwing with the server's
 * message on failure.
 */
using System;
using System.Threading.Tasks;
using IxvoZa.Core.Configuracao;
using Newtonsoft.Json;

namespace IxvoZa.Associado.Apis
{
    public class APIConfiguracaoApp : APIBase
    {
        /// <summary>
        /// Busca as configurações do app no servidor
        /// </summary>
        public async Task<ConfiguracoesApp> ConfiguracaoApp(int idAppConfiguracao)
        {
            // Only the configuration id is sent and no session token is used, so
            // BaseApp.usuarioLogado is not needed.
            var result = await httpRequisicao.post($"/configuracaoApp?idAppConfiguracao={idAppConfiguracao}");

            var apiRetorno = JsonConvert.DeserializeObject<ApiRetorno>(result.conteudo);

            if (apiRetorno.verdadeiro)
            {
                return JsonConvert.DeserializeObject<ConfiguracoesApp>(apiRetorno.conteudo.ToString());
            }
            throw new Exception(apiRetorno.mensagem);
        }
    }
}
