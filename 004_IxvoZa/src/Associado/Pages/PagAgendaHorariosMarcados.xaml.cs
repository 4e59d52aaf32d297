/*
 * Shows a Xamarin.Forms page of booked appointment times and hands loading and button actions to
 * its view model. One constructor reuses the view model built by the XAML and gives it a dependent
 * before loading. The other builds a new view model, starts loading by date, then binds it. Button
 * handlers read CommandParameter and forward it.
 */
using IxvoZa.Associado.ViewModels;
using IxvoZa.Core.Models;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagAgendaHorariosMarcados : ContentPage
    {
        AgendaHorariosMarcadosViewModel paginaViewModel;
        public PagAgendaHorariosMarcados(string titulo, AgendaDependente agendaDependente)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");

            if (titulo != null)
                this.Title = titulo;

            // The cast throws InvalidCastException if the XAML binds another type.
            paginaViewModel = (AgendaHorariosMarcadosViewModel)BindingContext;
            // The page reference is set before loading starts, so loading already has it.
            paginaViewModel.pagina = this;
            paginaViewModel.Dependente = agendaDependente;
            paginaViewModel.OnCarregarItens();
        }

        public PagAgendaHorariosMarcados(string dataAgenda, bool AçaoAoAbrirApp = true)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            paginaViewModel = new AgendaHorariosMarcadosViewModel();
            paginaViewModel.pagina = this;
            paginaViewModel.carregaDependentesEHorarios(dataAgenda, AçaoAoAbrirApp);
            // This replaces any BindingContext the XAML created.
            BindingContext = paginaViewModel;
        }

        void Desmarcar_Clicked(System.Object sender, System.EventArgs e)
        {
            String IdAgenda = ((Button)sender).CommandParameter.ToString();
            // int.Parse throws FormatException unless the parameter is an integer string.
            paginaViewModel.OnDesmarcar(int.Parse(IdAgenda));
        }

        void AbrirMapa_Clicked(System.Object sender, System.EventArgs e)
        {
            string clinica = ((Button)sender).CommandParameter.ToString();
            paginaViewModel.OnAbrirMapa(clinica);
        }

        void Confirmar_Clicked(System.Object sender, System.EventArgs e)
        {
            // Parses the same way as Desmarcar_Clicked, with the same FormatException risk.
            paginaViewModel.OnConfirmar(int.Parse(((Button)sender).CommandParameter.ToString()));
        }

    }
}
