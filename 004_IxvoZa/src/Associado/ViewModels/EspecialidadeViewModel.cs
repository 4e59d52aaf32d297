/*
 * Fills EspecialidadeCollection for a list page. An empty filter fetches all specialities from the
 * API and keeps them in EspecialidadesOriginal. A non-empty filter narrows that kept list in
 * memory and makes no API call.
 */
using IxvoZa.Associado.Apis;
using IxvoZa.Core.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace IxvoZa.Associado.ViewModels
{
    public class EspecialidadeViewModel : PageViewModel
    {
        public List<Especialidade> EspecialidadesOriginal { get; set; }
        private ObservableCollection<Especialidade> especialidadeCollection;

        public ObservableCollection<Especialidade> EspecialidadeCollection
        {
            get => especialidadeCollection;
            set
            {
                especialidadeCollection = value;
                OnPropertyChanged(nameof(EspecialidadeCollection));
            }
        }

        public EspecialidadeViewModel()
        {
        }

        /// <summary>
        /// Filtering needs an earlier unfiltered call to have set EspecialidadesOriginal. The match
        /// is a case-insensitive substring test, so filter 'c d' keeps a Nome 'Abc Def'.
        /// </summary>
        public async void CarregaEspecialidades(string filtro = "")
        {
            try
            {                
                ExibirCaixaProcessamento();
                var apiEspecialidade = new APIEspeciidade();
                List<Especialidade> lsEspecialidades = new List<Especialidade>();

                if (!string.IsNullOrWhiteSpace(filtro))
                {
                    // Filtered items are new copies that carry only Id and Nome.
                    lsEspecialidades = EspecialidadesOriginal.Where(x => x.Nome.ToUpper()
                    .Contains(filtro.ToUpper()))
                    .Select(x => new Especialidade()
                    {
                        Id = x.Id,
                        Nome = x.Nome
                    }).ToList();
                }
                else
                {
                    lsEspecialidades = await apiEspecialidade.Especialidades();
                    EspecialidadesOriginal = lsEspecialidades; 
                }                

                // A new collection is built on every call, so the list is replaced as a whole
                // rather than edited item by item.
                EspecialidadeCollection = new ObservableCollection<Especialidade>(lsEspecialidades);
            }
            catch (Exception)
            {
                // Every failure shows the same generic unavailability message, and the exception
                // text is dropped.
                await pagina.DisplayAlert("", "Sistema indisponível, por favor tente mais tarde!", "Ok");
            }
            finally
            {
                OcultarCaixaProcessamento();
            }
        }

    }
}
