/*
 * Fills ConvenioCollection with Convenio items from APIConvenio.Convenios, showing the processing
 * box during the call. Nothing loads until CarregaConvenios is called. The page is popped when
 * there is nothing to list and also after an error.
 */
using Newtonsoft.Json;
using IxvoZa.Associado.Apis;
using IxvoZa.Associado.Pages;
using IxvoZa.Core.Models;
using System;
using System.Runtime.CompilerServices;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using Convenio = IxvoZa.Core.Models.Convenio;

namespace IxvoZa.Associado.ViewModels
{
    public class ConvenioViewModel : PageViewModel
    {
        /// <summary>
        /// Assigning this directly raises no change notification; only the ConvenioCollection
        /// setter does.
        /// </summary>
        public ObservableCollection<Convenio> convenioCollection { get; set; }
        public ObservableCollection<Convenio> ConvenioCollection
        {
            get { return convenioCollection; }
            set { convenioCollection = value; OnPropertyChanged(nameof(ConvenioCollection)); }
        }

        public bool ContatoTelefoneCollectionIsVisible { get; set; }
        public bool ContatoEmailCollectionIsVisible { get; set; }

        /// <summary>
        /// The constructor loads nothing; CarregaConvenios starts the load.
        /// </summary>
        public ConvenioViewModel() { }

        /// <summary>
        /// Agreements are read through APIConvenio.Convenios; an empty result or any error pops this
        /// page.
        /// </summary>
        public virtual async void CarregaConvenios()
        {
            try
            {
                this.ExibirCaixaProcessamento(); 
                var API = new APIConvenio();
                var retorno = await API.Convenios();
                
                // A non-empty result replaces the collection through the notifying setter.
                if (retorno.Count > 0)
                {
                    ConvenioCollection = new ObservableCollection<Convenio>(retorno);
                }
                else
                {
                    await pagina.DisplayAlert("", "Nenhuma informação para listagem", "Ok");
                    await pagina.Navigation.PopAsync();
                }
            }
            catch (Exception ex)
            {
                // The alert goes through Application.Current.MainPage, but the pop uses pagina.
                await Application.Current.MainPage.DisplayAlert("", ex.Message ?? "", "OK");
                await pagina.Navigation.PopAsync();
            }
            finally
            {
                // Hides the processing box on every path, including after a pop.
                this.OcultarCaixaProcessamento();
            }
        }
    }
}
