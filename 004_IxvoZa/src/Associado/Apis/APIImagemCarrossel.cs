/*
 * Fetches the home carousel banners with the session token. A success without content gives an
 * empty list, and a failure throws with the server's message.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using IxvoZa.Core.Models;
using IxvoZa.Planos.Associado;
using Newtonsoft.Json;

namespace IxvoZa.Associado.Apis
{
    public class APIImagemCarrossel : APIBase
    {
        /// <summary>
        /// Banner images of the home carousel, as the server lists them (not yet filtered).
        /// </summary>
        public async Task<List<ImagemCarrossel>> Imagens()
        {
            var result = await httpRequisicao.post($"/imagensCarrossel?token={BaseApp.usuarioLogado.tokenSessao}");

            var apiRetorno = JsonConvert.DeserializeObject<ApiRetorno>(result.conteudo);

            if (apiRetorno.verdadeiro)
            {
                // No filtering happens here; InicialViewModel.CarregaImagens keeps only active,
                // app-shown, member-facing, undeleted banners.
                return apiRetorno.conteudo == null ? new List<ImagemCarrossel>() : JsonConvert.DeserializeObject<List<ImagemCarrossel>>(apiRetorno.conteudo.ToString());
            }
            throw new Exception(apiRetorno.mensagem);
        }
    }
}
