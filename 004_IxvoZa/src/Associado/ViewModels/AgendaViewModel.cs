/*
 * Loads the list of dependents for the agenda screen from APIAgenda and exposes it as the bindable
 * collection Itens. Two commands run the same fetch. CarregarItens wraps it in the processing box,
 * while AtualizarItens signals progress through the AtualizandoItens flag instead. Each successful
 * fetch stores the list in listaItensOriginal and replaces Itens with a new collection built from
 * it. Any exception is shown as an alert on pagina.
 */
using Rg.Plugins.Popup.Services;
using IxvoZa.Associado.Apis;
using IxvoZa.Core.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing.Printing;
using System.Net.Http;
using System.Windows.Input;
using Xamarin.Forms;

namespace IxvoZa.Associado.ViewModels
{
    public class AgendaViewModel : PageViewModel
    {
        /// <summary>
        /// Holds the last list returned by recuperarDependentes. Itens is always rebuilt from it
        /// right after it is assigned, so the two stay in step.
        /// </summary>
        List<AgendaDependente> listaItensOriginal;
        private ObservableCollection<AgendaDependente> itens;
        /// <summary>
        /// Replacing the whole collection raises one "Itens" change, so the bound list rebinds once
        /// instead of receiving per-item events.
        /// </summary>
        public ObservableCollection<AgendaDependente> Itens
        {
            get => itens;
            set
            {
                itens = value;
                OnPropertyChanged("Itens");
            }
        }
        bool atualizandoItens;
        public bool AtualizandoItens
        {
            get => atualizandoItens;
            set
            {
                atualizandoItens = value;
                OnPropertyChanged("AtualizandoItens");
            }
        }

        #region INICIALIZADOR
        /// <summary>
        /// Configura comandos para os controles de tela
        /// </summary>
        private void inicializador()
        {
            // Both constructors call this, so the commands exist whichever base constructor ran.
            CarregarItens = new Command(OnCarregarItens);
            AtualizarItens = new Command(OnAtualizarItens);
        }

        /// <summary>
        /// Construtor da página
        /// </summary>
        public AgendaViewModel() : base()
        {
            inicializador(); //Carrega os comandos nos botões da página
        }

        /// <summary>
        /// Construtor da página
        /// </summary>
        /// <param name="pagina">Página que está utilizando o Popup</param>
        public AgendaViewModel(ContentPage pagina) : base(pagina)
        {
            inicializador(); //Carrega os comandos nos botões da página
        }

        #endregion


        public ICommand CarregarItens { set; get; }
        /// <summary>
        /// This is async void, so nothing outside can await it or catch its errors. Failures are
        /// handled here, and the finally hides the processing box even when the API throws.
        /// </summary>
        public async void OnCarregarItens()
        {
            try
            {
                ExibirCaixaProcessamento();
                var api = new APIAgenda();
                listaItensOriginal = await api.recuperarDependentes();
                Itens = new ObservableCollection<AgendaDependente>(listaItensOriginal);
            }
            catch (Exception ex)
            {
                await pagina.DisplayAlert("Erro", ex.Message, "OK");
            }
            finally
            {
                OcultarCaixaProcessamento();
            }
        }
        public ICommand AtualizarItens { set; get; }
        /// <summary>
        /// Runs the same fetch as OnCarregarItens, but reports progress through AtualizandoItens.
        /// The finally resets the flag to false after both success and failure.
        /// </summary>
        public async void OnAtualizarItens()
        {
            try
            {
                AtualizandoItens = true;
                var api = new APIAgenda();
                listaItensOriginal = await api.recuperarDependentes();
                Itens = new ObservableCollection<AgendaDependente>(listaItensOriginal);
            }
            catch(Exception ex)
            {
                await pagina.DisplayAlert("Erro", ex.Message, "OK");
            }
            finally { 
                AtualizandoItens = false; 
            }
        }

    }
}
