/*
 * Builds a query from a filter model, posts it to the service-network endpoint and turns the JSON
 * reply into a list of locations. Each location then gets its staff's specialties and legends
 * merged, deduplicated, sorted and joined into descriptions. The plan comes from the model, else
 * the logged-in user, else the first plan from APIPlano. Every failure, including a success reply
 * with no content, reaches the caller as a plain Exception carrying only the message.
 */
using Newtonsoft.Json;
using IxvoZa.Associado;
using IxvoZa.Core;
using IxvoZa.Core.Models;
using IxvoZa.Planos.Associado;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace IxvoZa.Associado.Apis
{
    public class APIRedeAtendimento : APIBase
    {
        public async Task<List<RedeAtendimento>> RedeAtendimento(FiltrosRedeDeAtendimento model)
        {
            try
            {
                var apiPlano = new APIPlano();

                string Url = "/redeDeAtendimento?token=" + model.Token;
                // A positive model.Plano wins; for example, model.Plano 0 with a user plan of 7
                // gives 7.
                var PlanoId = model.Plano > 0 ? model.Plano : BaseApp.usuarioLogado.idPlano;
                if (PlanoId <= 0)
                    PlanoId = (await apiPlano.Planos()).Select(x => x.Id).FirstOrDefault();

                if (!string.IsNullOrEmpty(model.Latitude))
                    Url += "&latitude=" + model.Latitude.Replace(",", ".");
                if (!string.IsNullOrEmpty(model.Longitude))
                    Url += "&longitude=" + model.Longitude.Replace(",", ".");
                Url += $"&plano={PlanoId}";
                if (!string.IsNullOrEmpty(model.Dentista))
                    Url += "&dentista=" + Uri.EscapeDataString(model.Dentista);
                if (!string.IsNullOrEmpty(model.Fantasia))
                    Url += "&fantasia=" + Uri.EscapeDataString(model.Fantasia);
                // Numeric filters are added only when positive, so zero means no filter.
                if (model.Especialidade > 0)
                    Url += $"&especialidade={model.Especialidade}";
                if (model.Uf > 0)
                    Url += $"&uf={model.Uf}";
                if (model.Municipio > 0)
                    Url += $"&municipio={model.Municipio}";
                if (model.Bairro > 0)
                    Url += $"&bairro={model.Bairro}";
                if (model.RegiaoMunicipio > 0)
                    Url += $"&regiaoMunicipioId={model.RegiaoMunicipio}";
                // All filters travel in the query string of this POST.
                var retorno = (await httpRequisicao.post(Url));
                var apiRetorno = JsonConvert.DeserializeObject<ApiRetorno>(retorno.conteudo);

                // A success reply with null or empty content counts as no results and throws
                // instead of returning an empty list.
                if (apiRetorno.verdadeiro && !string.IsNullOrEmpty(apiRetorno.conteudo?.ToString()))
                {
                    var redeDeAtendimento = JsonConvert.DeserializeObject<List<RedeAtendimento>>(apiRetorno.conteudo.ToString());
                    redeDeAtendimento.ForEach(item =>
                    {
                        var listaEspecialidades = new List<string>();
                        var listaLegendas = new List<string>();
                        // Specialties and legends of every employee at the location are pooled
                        // into one set per location.
                        item.funcionarios.ForEach(funcionario =>
                        {
                            if (!String.IsNullOrEmpty(funcionario.especialidades))
                            {
                                foreach (var especialidade in funcionario.especialidades.Split(','))
                                {
                                    if (!string.IsNullOrEmpty(especialidade))
                                    {
                                        // Duplicates are compared trimmed and without accents, so
                                        // two spellings differing only by an accent count once,
                                        // and the first one seen is kept.
                                        if (listaEspecialidades.FirstOrDefault(obj => Utils.removerAcentos(obj).Trim() == Utils.removerAcentos(especialidade).Trim()) == null)
                                            listaEspecialidades.Add(especialidade.Trim());
                                    }
                                }
                            }
                            if (!String.IsNullOrEmpty(funcionario.qualiss))
                            {
                                foreach (var legenda in funcionario.qualiss.Split(','))
                                {
                                    if (!string.IsNullOrEmpty(legenda))
                                    {
                                        // Legends are compared only after trimming, so accents
                                        // still make entries differ.
                                        if (listaLegendas.FirstOrDefault(obj => obj.Trim() == legenda.Trim()) == null)
                                            listaLegendas.Add(legenda.Trim());
                                    }
                                }
                            }
                        });
                        // Both lists are sorted in default string order before being joined.
                        item.todasEspecialidades = listaEspecialidades.OrderBy(sel => sel).ToList();
                        item.todasLegendas = listaLegendas.OrderBy(sel => sel).ToList();

                        item.todasEspecialidades.ForEach(especialidade =>
                        {
                            // The separator is added only once the field is non-empty, so
                            // ["A","B"] becomes "A, B".
                            item.todasEspecialidadesDescricao += (string.IsNullOrEmpty(item.todasEspecialidadesDescricao) ? "" : ", ") + especialidade;
                        });
                        item.todasLegendas.ForEach(legenda =>
                        {
                            item.todasLegendasDescricao += (string.IsNullOrEmpty(item.todasLegendasDescricao) ? "" : ", ") + legenda ;
                        });
                    });

                    return redeDeAtendimento;
                }
                else if (apiRetorno.verdadeiro) // Retorno sem resultado
                    throw new Exception("Busca sem resultados.");
                else
                    throw new Exception(apiRetorno.mensagem);

            }
            catch(Exception err)
            {
                // Only the message survives, so the inner exception type and stack trace are lost
                // to callers.
                throw new Exception(err.Message);
            }
        }
    }
}
