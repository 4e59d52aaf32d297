/*
 * Xamarin.Forms page whose bindings read a view model built from the given Funcionarios list,
 * optionally with an extra flag that both constructors forward unchanged.
 */
using IxvoZa.Core.Models;
using IxvoZa.Associado.ViewModels;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DentistasPage : ContentPage
    {
        public DentistasPage(List<Funcionarios> funcionarios)
        {
            InitializeComponent();
            // The empty title means pages pushed on top of this one show a back button without
            // text.
            NavigationPage.SetBackButtonTitle(this, "");
            BindingContext = new DentistaViewModel(funcionarios);
        }

        /// <summary>
        /// Differs only in passing exibeAvaliacao to the view model.
        /// </summary>
        public DentistasPage(List<Funcionarios> funcionarios, bool exibeAvaliacao)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            BindingContext = new DentistaViewModel(funcionarios, exibeAvaliacao);
        }
    }
}
