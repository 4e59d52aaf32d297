/*
 * Queries company settings for the logged-in session: the Empresa from the portal endpoint and the
 * boolean flag from verificaSeEmpresaAlteraCartaoRecorrente. Both methods post the session token
 * and unwrap the ApiRetorno envelope. On a negative reply they throw an Exception with the
 * server's mensagem.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using IxvoZa.Associado.Apis;
using IxvoZa.Core;
using IxvoZa.Core.Models;
using APIBase = IxvoZa.Associado.Apis.APIBase;
using ApiRetorno = IxvoZa.Associado.Apis.ApiRetorno;

namespace IxvoZa.Planos.Associado.Apis
{
    public class APIEmpresa : APIBase
    {
        public async Task<Empresa> TipoEmpresa()
        {
            var httpRetorno = await httpRequisicao.post("/portal?token=" + BaseApp.usuarioLogado.tokenSessao);

            var retorno = JsonConvert.DeserializeObject<ApiRetorno>(httpRetorno.conteudo);
            if (retorno.verdadeiro)
            {
                // A positive reply with null conteudo yields a default-constructed Empresa, never
                // null.
                var empresa = new Empresa();

                if (retorno.conteudo != null)
                {
                    empresa = JsonConvert.DeserializeObject<Empresa>(retorno.conteudo.ToString());
                }

                return empresa;
            }

            throw new System.Exception(retorno.mensagem);
        }

        public async Task<bool> verificaSeEmpresaAlteraCartaoRecorrente()
        {
            var httpRetorno = await httpRequisicao.post("/verificaSeEmpresaAlteraCartaoRecorrente?token=" + BaseApp.usuarioLogado.tokenSessao);

            var retorno = JsonConvert.DeserializeObject<ApiRetorno>(httpRetorno.conteudo);
            if (retorno.verdadeiro)
            {
                if (retorno.conteudo != null)
                {
                    // conteudo is unboxed as bool. A positive reply with null conteudo counts as
                    // failure and reaches the throw below.
                    return (bool)retorno.conteudo;
                }
            }

            throw new Exception(retorno.mensagem);
        }
    }
}
