/*
 * Posts a survey query as JSON to the webApiV2 PerguntasApp endpoint and returns the matching
 * questions.
 */
using System;
using System.Collections.Generic;
using IxvoZa.Core.Http;
using IxvoZa.Core.Models;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace IxvoZa.Associado.Apis
{
    public class APIPergunta : APIBase
    {
        public async Task<List<PerguntaPesquisa>> PerguntasAsync(PerguntaPesquisaPost perguntaPesquisaPost)
        {
            
            try
            {
                // Starts as an empty list so that a refusal returns no questions rather than null;
                // only thrown errors reach the caller, wrapped again as a plain Exception.
                List<PerguntaPesquisa> perguntaPesquisa = new List<PerguntaPesquisa>(); 
                httpRequisicao = new HttpRequisicao(Xamarin.Essentials.Preferences.Get("webApiV2", null));
                var req = await httpRequisicao.post("/PerguntasApp/pergunta", "application/json", perguntaPesquisaPost);
               
                ApiRetorno resultado = JsonConvert.DeserializeObject<ApiRetorno>(req.conteudo);

                if (resultado.verdadeiro)
                {
                    perguntaPesquisa = JsonConvert.DeserializeObject<List<PerguntaPesquisa>>(resultado.conteudo.ToString());                                        
                }
                return perguntaPesquisa;
            }
            catch (HttpException e)
            {
                throw new Exception(e.Message);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
    }
}
