using System.Collections.Generic;
using System.Threading.Tasks;
using IxvoZa.Core.Models;
using Newtonsoft.Json;

namespace IxvoZa.Associado.Apis
{
    public class ApiCarencia : APIBase
    {
        /// <summary>
        /// Procedimentos do plano do dependente com a carência de cada um, pela consulta de
        /// carências que APIDependente já faz
        /// </summary>
        public async Task<List<Carencia>> CoberturaComCarencia(int idDependente, int idPlano)
        {
            string carencias = await new APIDependente().Carencia(idDependente);

            return carencias == null ? new List<Carencia>() : JsonConvert.DeserializeObject<List<Carencia>>(carencias);
        }
    }
}
