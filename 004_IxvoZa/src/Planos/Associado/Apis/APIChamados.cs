/*
 * Wraps the chamados endpoints for the logged-in user: listing chamados, listing subjects, listing
 * one chamado's messages, creating a chamado, adding a message and uploading a file. Each method
 * sends the session token from BaseApp.usuarioLogado and reads the reply into an ApiRetorno
 * envelope. On success a method returns either the deserialized conteudo or the envelope itself.
 * Otherwise it throws an Exception carrying the server's mensagem. The list readers and incluir
 * also require retornoTipo to be RESULT_CODE_POSITIVE. incluirMensagem adds a check on the message
 * text, and the upload checks only verdadeiro.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using IxvoZa.Core;
using IxvoZa.Core.Http;
using IxvoZa.Core.Models;
using IxvoZa.Associado.Apis;
using ApiRetorno = IxvoZa.Associado.Apis.ApiRetorno;

namespace IxvoZa.Planos.Associado.Apis
{
    public class APIChamados : APIBase
    {
        public async Task<List<Chamado>> recuperar()
        {
            var httpRetorno = await httpRequisicao.post("/chamadosrecuperacao?token=" + BaseApp.usuarioLogado.tokenSessao);

            var retorno = JsonConvert.DeserializeObject<ApiRetorno>(httpRetorno.conteudo);

            // Both conditions must hold. A reply with verdadeiro set but another retornoTipo falls
            // through to the throw.
            if (retorno.verdadeiro && retorno.retornoTipo == ApiTiposRetorno.RESULT_CODE_POSITIVE)
            {
                return JsonConvert.DeserializeObject<List<Chamado>>(retorno.conteudo.ToString());
            }

            // Reached on any reply that fails the check. The exception text is whatever mensagem
            // the server sent.
            throw new System.Exception(retorno.mensagem);
        }

        public async Task<List<ChamadoAssunto>> recuperarAssuntos()
        {
            var httpRetorno = await httpRequisicao.post("/chamadosassunto?token=" + BaseApp.usuarioLogado.tokenSessao);

            var retorno = JsonConvert.DeserializeObject<ApiRetorno>(httpRetorno.conteudo);

            if (retorno.verdadeiro && retorno.retornoTipo == ApiTiposRetorno.RESULT_CODE_POSITIVE)
            {
                return JsonConvert.DeserializeObject<List<ChamadoAssunto>>(retorno.conteudo.ToString());
            }

            throw new System.Exception(retorno.mensagem);
        }

        public async Task<List<ChamadoMensagem>> recuperarMensagens(int id)
        {
            // id is sent as crmId and selects which chamado's messages come back.
            var httpRetorno = await httpRequisicao.post("/chamadosmensagemrecuperacao?token=" + BaseApp.usuarioLogado.tokenSessao + "&crmId=" + id);

            var retorno = JsonConvert.DeserializeObject<ApiRetorno>(httpRetorno.conteudo);

            if (retorno.verdadeiro && retorno.retornoTipo == ApiTiposRetorno.RESULT_CODE_POSITIVE)
            {
                return JsonConvert.DeserializeObject<List<ChamadoMensagem>>(retorno.conteudo.ToString());
            }

            throw new System.Exception(retorno.mensagem);
        }

        /// <summary>
        /// Returns the whole envelope rather than its conteudo, so callers read mensagem or
        /// conteudo from it themselves.
        /// </summary>
        public async Task<ApiRetorno> incluir(int assuntoId, int assuntoDetalhadoId, string mensagem)
        {
            // The message text travels in the URL, escaped so that "&" or "#" in it stay text.
            var httpRetorno = await httpRequisicao.post("/chamadosinclusao?token=" + BaseApp.usuarioLogado.tokenSessao + "&assuntoid=" + assuntoId +
                "&assuntodetalhadoid=" + assuntoDetalhadoId + "&mensagem=" + System.Uri.EscapeDataString(mensagem));

            var retorno = JsonConvert.DeserializeObject<ApiRetorno>(httpRetorno.conteudo);

            if (retorno.verdadeiro && retorno.retornoTipo == ApiTiposRetorno.RESULT_CODE_POSITIVE)
            {
                return retorno;
            }

            throw new System.Exception(retorno.mensagem);
        }

        public async Task<ApiRetorno> incluirMensagem(int chamadoId, string protocolo, string mensagem)
        {
            // The message text goes out escaped as descricao, alongside crmId and protocolo.
            var httpRetorno = await httpRequisicao.post("/chamadosmensagem?token=" + BaseApp.usuarioLogado.tokenSessao + "&crmId=" + chamadoId
                + "&protocolo=" + protocolo + "&descricao=" + System.Uri.EscapeDataString(mensagem));

            var retorno = JsonConvert.DeserializeObject<ApiRetorno>(httpRetorno.conteudo);

            // Success also needs mensagem to match the confirmation text, compared
            // case-insensitively by upper-casing both sides. Any other mensagem, even with
            // positive flags, is thrown as the exception text.
            if (retorno.verdadeiro && retorno.retornoTipo == ApiTiposRetorno.RESULT_CODE_POSITIVE && retorno.mensagem.ToUpper() == "Mensagem cadastrada com sucesso.".ToUpper())
            {
                return retorno;
            }

            throw new System.Exception(retorno.mensagem);
        }

        public async Task<ApiRetorno> anexarArquivo(int chamadoId, string arquivoNome, string arquivoConteudo)
        {
            // Unlike the other methods, the token and the file name and content are handed to post
            // as an object sent with the application/json content type, not placed in the query
            // string.
            var dados = new { tokenSessao = BaseApp.usuarioLogado.tokenSessao, idChamado = chamadoId, arquivonome = arquivoNome, arquivoconteudo = arquivoConteudo };

            var httpRetorno = await httpRequisicao.post("/chamadosUploadArquivo", "application/json", dados);

            var retorno = JsonConvert.DeserializeObject<ApiRetorno>(httpRetorno.conteudo);

            // Only verdadeiro is checked here; retornoTipo is not consulted.
            if (retorno.verdadeiro)
            {
                return retorno;
            }

            throw new System.Exception(retorno.mensagem);
        }
    }
}
