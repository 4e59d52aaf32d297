/*
 * Fills ContatoCollection with Contato items from APIContato.Contato. When TipoContatoFiltro is
 * set, only contacts of that TipoContato are kept. The constructor loads nothing, so
 * CarregaContatos must be called. An empty result shows an alert and pops the page, and errors are
 * shown through Application.Current.MainPage.
 */
using IxvoZa.Associado.Pages;
using IxvoZa.Core.Models;
using System;
using System.Linq;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using IxvoZa.Associado.Apis;

namespace IxvoZa.Associado.ViewModels
{
    public class ContatoViewModel : PageViewModel
    {
        /// <summary>
        /// Assigning this directly raises no change notification; only the ContatoCollection setter
        /// does.
        /// </summary>
        public ObservableCollection<Contato> contatoCollection { get; set; }
        public ObservableCollection<Contato> ContatoCollection
        {
            get { return contatoCollection; }
            set { contatoCollection = value; OnPropertyChanged(nameof(ContatoCollection)); }
        }

        public bool ContatoTelefoneCollectionIsVisible { get; set; }
        public bool ContatoEmailCollectionIsVisible { get; set; }
        /// <summary>
        /// Example: a value of 2 keeps only contacts whose TipoContato is 2. Null keeps every
        /// contact.
        /// </summary>
        public int? TipoContatoFiltro { get; set; }

        public ContatoViewModel() { }

        public virtual async void CarregaContatos()
        {
            try
            {
                this.ExibirCaixaProcessamento(); 
                var API = new APIContato();
                var retorno = await API.Contato();
                
                // The filter runs only after a non-empty result, so a filter that matches nothing
                // gives an empty list, not the alert.
                if (retorno.Count > 0)
                {
                    if (TipoContatoFiltro != null)
                        ContatoCollection = new ObservableCollection<Contato>(retorno.Where(obj => obj.TipoContato == TipoContatoFiltro.Value));
                    else
                        ContatoCollection = new ObservableCollection<Contato>(retorno);
                }
                else
                {
                    await pagina.DisplayAlert("", "Nenhum contato encontrado.", "Ok");
                    await pagina.Navigation.PopAsync();
                }

            }
            catch (Exception ex)
            {
                // ex.Message ?? "" makes sure a string always reaches the alert.
                await Application.Current.MainPage.DisplayAlert("", ex.Message ?? "", "OK");
            }
            finally
            {
                // Runs on every path, including after the empty-result pop.
                this.OcultarCaixaProcessamento();
            }
        }
    }
}
