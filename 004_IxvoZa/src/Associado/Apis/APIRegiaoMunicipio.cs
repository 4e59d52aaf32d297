using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using IxvoZa.Core.Models;
using IxvoZa.Planos.Associado;

namespace IxvoZa.Associado.Apis
{
    public class APIRegiaoMunicipio : APIBase
    {
        /// <summary>
        /// Lists the districts or regions of a city. On failure the exception message is the
        /// server text.
        /// </summary>
        public async Task<List<RegiaoMunicipio>> RegioesMunicipio(int municipioId)
        {
            var resp = await httpRequisicao.post($"/regiaoMunicipio?token={BaseApp.usuarioLogado.tokenSessao}&municipio={municipioId}");
            ApiRetorno resultado = JsonConvert.DeserializeObject<ApiRetorno>(resp.conteudo);
            if (resultado.verdadeiro)
            {
                return JsonConvert.DeserializeObject<List<RegiaoMunicipio>>(resultado.conteudo.ToString());
            }
            throw new Exception(resultado.mensagem);
        }
    }
}
