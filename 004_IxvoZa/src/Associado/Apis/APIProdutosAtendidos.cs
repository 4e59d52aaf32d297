/*
 * Lists the products served by one branch, sending the session token and filialId in the query
 * string, and throws the server message on refusal.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using IxvoZa.Core.Http;
using IxvoZa.Core.Models;
using IxvoZa.Planos.Associado;

namespace IxvoZa.Associado.Apis
{
    public class APIProdutosAtendidos : APIBase
    {
        public async Task<List<ProdutosAtendidos>> ProdutosAtendidos(int filialId)
        {

            var resp = await httpRequisicao.post($"/produtosAtendidos?token={BaseApp.usuarioLogado.tokenSessao}&filialId={filialId}");
            ApiRetorno resultado = JsonConvert.DeserializeObject<ApiRetorno>(resp.conteudo);
            if (resultado.verdadeiro)
            {
                return JsonConvert.DeserializeObject<List<ProdutosAtendidos>>(resultado.conteudo.ToString());
            }
            throw new Exception(resultado.mensagem);
        }
    }
}
