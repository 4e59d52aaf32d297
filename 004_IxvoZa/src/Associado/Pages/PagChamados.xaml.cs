/*
 * Shows a list of tickets (Chamado) bound to a ChamadosViewModel and opens a ticket's detail page
 * when a row is tapped. Each constructor takes its title from the configured menu entry for this
 * page type, wires the first two toolbar items to the view model's filter and create commands, and
 * gives the view model a reference back to the page. Some constructors also set a subject,
 * detailed-subject or status filter before loading, and OnAppearing loads the items again each
 * time the page is shown.
 */
using IxvoZa.Associado.ViewModels;
using IxvoZa.Core.Models;
using IxvoZa.Planos.Associado;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagChamados : ContentPage
    {
        ChamadosViewModel chamadosViewModel;

        public PagChamados()
        {
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "");

            // Finds the menu item whose Tipo is this page's type; if the settings, any link in
            // that chain or the title is missing or empty, the title from markup stays.
            var titulo = BaseApp.configuracoes?.aplicacao?.menu?.itens?.FirstOrDefault(obj => obj.Tipo == this.GetType())?.Titulo;
            if (!string.IsNullOrEmpty(titulo))
                Title = titulo;

            // This cast expects the markup to have created a ChamadosViewModel as the
            // BindingContext during InitializeComponent.
            chamadosViewModel = (ChamadosViewModel)this.BindingContext;
            // Indexes 0 and 1 follow the order of toolbar items declared in markup, so reordering
            // them swaps the filter and create actions.
            ToolbarItems[0].Command = chamadosViewModel.FiltrarChamados;
            ToolbarItems[1].Command = chamadosViewModel.CriarChamado;
            chamadosViewModel.pagina = this;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            chamadosViewModel.OnCarregarItens();
        }

        public PagChamados(int assuntoId, int assuntoDetalhadoId)
        {
            InitializeComponent();

            var titulo = BaseApp.configuracoes?.aplicacao?.menu?.itens?.FirstOrDefault(obj => obj.Tipo == this.GetType())?.Titulo;
            if (!string.IsNullOrEmpty(titulo))
                Title = titulo;

            // Unlike the other constructors, this one builds its own view model and sets it as
            // BindingContext only after OnCarregarItens has been called.
            chamadosViewModel = new ChamadosViewModel();
            ToolbarItems[0].Command = chamadosViewModel.FiltrarChamados;
            ToolbarItems[1].Command = chamadosViewModel.CriarChamado;
            chamadosViewModel.pagina = this;
            chamadosViewModel.AssuntoId = assuntoId;
            chamadosViewModel.AssuntoDetalhadoId = assuntoDetalhadoId;

            chamadosViewModel.OnCarregarItens();

            this.BindingContext = chamadosViewModel;
        }

        public PagChamados(string tipo, int id)
        {
            InitializeComponent();

            var titulo = BaseApp.configuracoes?.aplicacao?.menu?.itens?.FirstOrDefault(obj => obj.Tipo == this.GetType())?.Titulo;
            if (!string.IsNullOrEmpty(titulo))
                Title = titulo;

            chamadosViewModel = (ChamadosViewModel)this.BindingContext;
            chamadosViewModel.pagina = this;
            ToolbarItems[0].Command = chamadosViewModel.FiltrarChamados;
            ToolbarItems[1].Command = chamadosViewModel.CriarChamado;
            // Only "assunto" and "situacao" set a filter; any other tipo loads with neither filter
            // set by this constructor.
            switch (tipo)
            {
                case "assunto":
                    chamadosViewModel.AssuntoId = id;
                    break;
                case "situacao":
                    chamadosViewModel.SituacaoId = id;
                    break;
            }
            chamadosViewModel.OnCarregarItens();
        }

        public PagChamados(int assuntoId)
        {
            InitializeComponent();

            var titulo = BaseApp.configuracoes?.aplicacao?.menu?.itens?.FirstOrDefault(obj => obj.Tipo == this.GetType())?.Titulo;
            if (!string.IsNullOrEmpty(titulo))
                Title = titulo;

            chamadosViewModel = (ChamadosViewModel)this.BindingContext;
            ToolbarItems[0].Command = chamadosViewModel.FiltrarChamados;
            ToolbarItems[1].Command = chamadosViewModel.CriarChamado;
            chamadosViewModel.pagina = this;
            chamadosViewModel.AssuntoId = assuntoId;
            chamadosViewModel.OnCarregarItens();
        }

        private async void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // The finally block clears the selection so the same row can be tapped again, which
            // raises this event once more with null, skipped here.
            if (e.SelectedItem != null)
            {
                try
                {
                    PagChamado page = new PagChamado((Chamado)e.SelectedItem);
                    await Navigation.PushAsync(page);
                }
                catch (Exception ex)
                {
                    // A failure while building or pushing the detail page is shown to the user
                    // instead of escaping the async void handler.
                    await this.DisplayAlert("Novo chamado", ex.Message, "OK");
                }
                finally
                {
                    ((ListView)sender).SelectedItem = null;
                }
            }
        }
    }
}
