/*
 * Gives every API client one HttpRequisicao whose base address is read from the webApi preference
 * at construction.
 */
using Newtonsoft.Json;
using IxvoZa.Core.Http;
using Xamarin.Essentials;

namespace IxvoZa.Associado.Apis
{
    public abstract class APIBase
    {
        protected HttpRequisicao httpRequisicao { get; set; }

        public APIBase()
        {
            httpRequisicao = new HttpRequisicao(Preferences.Get("webApi", null));
        }
    }
}
