/*
 * Calls the Lgpd endpoints: it reads the general Lgpd data, reads and saves the logged-in user's
 * LgpdUsuario record, and asks whether the user must accept an updated term. Each reply is
 * unwrapped from an ApiRetorno envelope, and a negative reply throws an Exception with the
 * server's mensagem. A positive reply with null conteudo returns null from the three readers that
 * return an object or string, but is an error for the boolean check.
 */
using System;
using Newtonsoft.Json;
using System.Threading.Tasks;
using IxvoZa.Associado.Apis;
using IxvoZa.Core;
using IxvoZa.Core.Models;
using APIBase = IxvoZa.Associado.Apis.APIBase;
using ApiRetorno = IxvoZa.Associado.Apis.ApiRetorno;

namespace IxvoZa.Planos.Associado.Apis
{
    public class APILgpd : APIBase
    {
        public async Task<Lgpd> recuperarDados()
        {
            // No session token is sent here, unlike every other call in this class.
            var httpRetorno = await httpRequisicao.post("/recuperarDadosLgpd");

            var retorno = JsonConvert.DeserializeObject<ApiRetorno>(httpRetorno.conteudo);
            if (retorno.verdadeiro)
            {
                // Stays null when a positive reply carries no conteudo, so callers must handle a
                // null Lgpd.
                Lgpd dados = null;

                if (retorno.conteudo != null)
                {
                    dados = JsonConvert.DeserializeObject<Lgpd>(retorno.conteudo.ToString());
                }

                return dados;
            }

            throw new System.Exception(retorno.mensagem);
        }

        public async Task<LgpdUsuario> recuperarDadosUsuario()
        {
            var httpRetorno = await httpRequisicao.post("/recuperarDadosLgpdUsuario?token=" + BaseApp.usuarioLogado.tokenSessao);

            var retorno = JsonConvert.DeserializeObject<ApiRetorno>(httpRetorno.conteudo);
            if (retorno.verdadeiro)
            {
                // As in recuperarDados, a positive reply without conteudo returns null instead of
                // throwing.
                LgpdUsuario dados = null;

                if (retorno.conteudo != null)
                {
                    dados = JsonConvert.DeserializeObject<LgpdUsuario>(retorno.conteudo.ToString());
                }

                return dados;
            }

            throw new System.Exception(retorno.mensagem);
        }

        public async Task<string> salvarDadosUsuario()
        {
            // Only the session token goes in the URL, and nothing else is passed to post.
            var httpRetorno = await httpRequisicao.post("/salvarDadosLgpdUsuario?token=" + BaseApp.usuarioLogado.tokenSessao);

            var retorno = JsonConvert.DeserializeObject<ApiRetorno>(httpRetorno.conteudo);
            if (retorno.verdadeiro)
            {
                string conteudo = null;

                if (retorno.conteudo != null)
                {
                    // Returns the raw conteudo text without deserializing it.
                    conteudo = retorno.conteudo.ToString();
                }

                return conteudo;
            }

            throw new System.Exception(retorno.mensagem);
        }

        public async Task<bool> exigeAtualizarTermoLgpd()
        {
            var httpRetorno = await httpRequisicao.post("/exigeAtualizarTermoLgpd?token=" + BaseApp.usuarioLogado.tokenSessao);

            var retorno = JsonConvert.DeserializeObject<ApiRetorno>(httpRetorno.conteudo);
            if (retorno.verdadeiro)
            {
                if (retorno.conteudo != null)
                {
                    // conteudo is unboxed as bool. A positive reply with null conteudo falls
                    // through to the throw, the same as a negative reply.
                    return (bool)retorno.conteudo;
                }
            }

            throw new Exception(retorno.mensagem);
        }
    }
}
