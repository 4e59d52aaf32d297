/*
 * Requests a dependent's usage value from the plan API over a window running from six months
 * before now until now, with both ends as dd/MM/yyyy strings. The token goes both in a header and
 * in the JSON body. The raw response text is returned without reading an ApiRetorno envelope.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using IxvoZa.Core.Http;
using IxvoZa.Planos.Associado;

namespace IxvoZa.Associado.Apis
{
    public class APIEconomiaServico : APIBase
    {
        public async Task<String> ValorUtilizacao(int dependente)
        {
            var header = new Dictionary<string, string>();

            var token = "YOUR_API_TOKEN";
            
            header.Add("token", token);

           httpRequisicao  = new HttpRequisicao(BaseApp.configuracoes.webApiPlano);

            var  req = await httpRequisicao.post("/API/FichaClinica/ValorUtilizacao", header, "application/json",
                    new
                    {
                        token = token,
                        idDependente = dependente,
                        dataInicio = DateTime.Now.AddMonths(-6).ToString("dd/MM/yyyy"),
                        dataFim = DateTime.Now.ToString("dd/MM/yyyy")
                    });

              return req.conteudo;  
           
         
        }
    }


}
