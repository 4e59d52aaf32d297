/*
 * Looks up an address by postal code on the second web API; a CEP that is not found gives null
 * rather than an exception.
 */
using System;
using System.Threading.Tasks;
using IxvoZa.Core.Http;
using IxvoZa.Core.Models;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace IxvoZa.Associado.Apis
{
    public class APICep : APIBase
    {
        /// <summary>
        /// Busca o endereço de um CEP; null quando o CEP não é encontrado
        /// </summary>
        public async Task<Cep> Cep(string cep)
        {
            // Replaces the inherited httpRequisicao with one built from the stored webApiV2 base,
            // so later calls on this instance also use it.
            httpRequisicao = new HttpRequisicao(Preferences.Get("webApiV2", null));
            var result = await httpRequisicao.get($"/cep?cep={Uri.EscapeDataString(cep ?? "")}");

            var apiRetorno = JsonConvert.DeserializeObject<ApiRetorno>(result.conteudo);

            // A failed envelope and an empty content both give null.
            if (apiRetorno.verdadeiro && apiRetorno.conteudo != null)
            {
                return JsonConvert.DeserializeObject<Cep>(apiRetorno.conteudo.ToString());
            }
            return null;
        }
    }
}
