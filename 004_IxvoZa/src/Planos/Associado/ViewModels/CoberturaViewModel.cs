/*
 * Loads the coverage and waiting-period records for a dependent's plan, groups them by specialty
 * name, and exposes the sorted groups as an observable collection for binding. The constructor
 * stores the plan name and queues the load on the main thread. CarregaDadosPlano fills
 * Especialidades and flags each record and each specialty as available or under a waiting period.
 * It then replaces the bound collection once, so the view refreshes in a single step. Errors show
 * an alert, and the processing box is hidden in every case.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using IxvoZa.Associado.Apis;
using IxvoZa.Associado.ViewModels;
using IxvoZa.Core;
using IxvoZa.Core.Models;

namespace IxvoZa.Planos.Associado.ViewModels
{
    public class CoberturaViewModel : PageViewModel
    {
        /// <summary>
        /// This is a public field, not a property, so changing it raises no notification. Only the
        /// collection below is watched by the view.
        /// </summary>
        public List<EspecialidadeComCarencia> Especialidades;
        public string NomePlano { get; set; }

        private ObservableCollection<EspecialidadeComCarencia> especialidadesComCarenciasCollection;
        public ObservableCollection<EspecialidadeComCarencia> EspecialidadesComCarenciasCollection
        {
            get => especialidadesComCarenciasCollection;
            set
            {
                especialidadesComCarenciasCollection = value;
                // The notification on assignment matters because the load replaces the collection
                // rather than adding items to it.
                OnPropertyChanged(nameof(EspecialidadesComCarenciasCollection));
            }
        }

        public CoberturaViewModel(Dependente dependente)
        {
            Especialidades = new List<EspecialidadeComCarencia>();
            NomePlano = dependente.plano;
            // Queued on the main thread, so the load starts once the list exists and the page has
            // set pagina, and its updates and alerts run on the UI thread.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await CarregaDadosPlano(dependente);
            });
        }

        public async Task CarregaDadosPlano(Dependente dependente)
        {
            try
            {
                ExibirCaixaProcessamento();

                ApiCarencia api = new ApiCarencia();
                List<Carencia> carencias = await api.CoberturaComCarencia(dependente.id, dependente.idPlano);

                // A null or empty result leaves the collection unset, so the view shows nothing
                // and no alert is raised.
                if (carencias != null && carencias.Count > 0)
                {
                    for (int i = 0; i < carencias.Count; i++)
                    {
                        // Specialties are deduplicated by name, not by id. Two records with the
                        // same name but different ids become one entry that keeps the first id
                        // seen.
                        if (!Especialidades.Exists(x => x.Nome == carencias[i].NomeEspecialidade))
                        {
                            Especialidades.Add(new EspecialidadeComCarencia()
                            {
                                Id = carencias[i].IdEspecialidade,
                                Nome = carencias[i].NomeEspecialidade
                            });
                        }
                    }

                    // Sorting happens before the records are attached, so the displayed order is
                    // alphabetical whatever order the API used.
                    Especialidades = Especialidades.OrderBy(x => x.Nome).ToList();

                    for (int i = 0; i < Especialidades.Count; i++)
                    {
                        // Each specialty receives every record whose name matches; three records
                        // sharing a name give that specialty three Carencias.
                        Especialidades[i].Carencias = carencias.FindAll(x => x.NomeEspecialidade == Especialidades[i].Nome);

                        for (int j = 0; j < Especialidades[i].Carencias.Count; j++)
                        {
                            // A non-empty DataCarencia marks the record as under a waiting period.
                            // Records without it keep whatever ExibirDisponivel value they arrived
                            // with.
                            if (!String.IsNullOrEmpty(Especialidades[i].Carencias[j].DataCarencia))
                            {
                                Especialidades[i].Carencias[j].ExibirDisponivel = false;
                                Especialidades[i].Carencias[j].ExibirEmCarencia = true;
                            }
                        }

                        // A specialty counts as available if any of its records is available, and
                        // is shown as under a waiting period only when none is. For example, one
                        // available record and two waiting records make the specialty available.
                        Especialidades[i].ExibirDisponivel = Especialidades[i].Carencias.Exists(x => x.ExibirDisponivel);
                        Especialidades[i].ExibirEmCarencia = !Especialidades[i].ExibirDisponivel;
                    }

                    EspecialidadesComCarenciasCollection = new ObservableCollection<EspecialidadeComCarencia>(Especialidades);
                }
            }
            catch (Exception ex)
            {
                await pagina.DisplayAlert("Erro", ex.Message, "Ok");
            }
            finally
            {
                OcultarCaixaProcessamento();
            }
        }
    }
}
