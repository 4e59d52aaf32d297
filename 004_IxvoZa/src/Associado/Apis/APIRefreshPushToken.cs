/*
 * Sends the device push token with the logged-in user's session token; any failure is swallowed,
 * so callers never see an error.
 */
using IxvoZa.Core;
using IxvoZa.Associado;
using IxvoZa.Planos.Associado;
using System;
using System.Threading.Tasks;

namespace IxvoZa.Associado.Apis
{
    public class APIRefreshPushToken : APIBase
    {
        public async Task AtualizarTokenPushAsync(string token)
        {
            try
            {
                await httpRequisicao.post("/pushToken?token=" + BaseApp.usuarioLogado.tokenSessao+ "&pushToken=" + token);
                
            }
            catch (Exception) { }
        }
    }
}
