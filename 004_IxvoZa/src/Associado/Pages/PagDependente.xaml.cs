/*
 * Shows a dependent's details through the view model that the XAML creates, with the page title
 * taken from the configured menu entry whose type matches this page. The parameterless constructor
 * sets the view model to its second mode, asks it to load the data and removes all toolbar items.
 * The other constructor sets the first mode, shows the given dependent and connects the two
 * toolbar items to the view model's edit and contacts commands. Configuration flags and the
 * caller's flag then decide which of those items stay.
 */
using System;
using System.Linq;
using IxvoZa.Associado.ViewModels;
using IxvoZa.Core.Models;
using IxvoZa.Planos.Associado;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagDependente : ContentPage
    {
        public DependenteViewModel dependenteViewModel { get; set; }

        public PagDependente()
        {
            this.InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");

            var menu = BaseApp.configuracoes?.aplicacao?.menu?.itens;
            // If any part of the menu configuration is null, or no entry matches, the title set in
            // XAML stays.
            var titulo = menu?.FirstOrDefault(obj => obj.Tipo == this.GetType())?.Titulo;
            if (!String.IsNullOrEmpty(titulo))
            {
                Title = titulo;
            }

            // The view model is created in InitializeComponent, so it can only be read after
            // InitializeComponent has run.
            dependenteViewModel = (DependenteViewModel)this.BindingContext;
            dependenteViewModel.pagina = this;
            dependenteViewModel.Versao1 = false;
            dependenteViewModel.Versao2 = true;
            // The page and mode flags are set before this call, so the view model can use them
            // while loading.
            dependenteViewModel.CarregaDadosDependente(true);
            ToolbarItems.Clear();
        }

        public PagDependente(Dependente dependente, bool exibeAlterarDependenteEContatos = true)
        {
            this.InitializeComponent();

            var menu = BaseApp.configuracoes?.aplicacao?.menu?.itens;
            var titulo = menu?.FirstOrDefault(obj => obj.Tipo == this.GetType())?.Titulo;
            if (!String.IsNullOrEmpty(titulo))
            {
                Title = titulo;
            }

            dependenteViewModel = (DependenteViewModel)this.BindingContext;
            dependenteViewModel.pagina = this;
            dependenteViewModel.Versao1 = true;
            dependenteViewModel.Versao2 = false;

            dependenteViewModel.Dependente = dependente;

            // These lines assume the XAML declares the edit item first and the contacts item
            // second.
            ToolbarItems[0].Command = dependenteViewModel.AlteraDependente;
            ToolbarItems[1].Command = dependenteViewModel.ContatosUsuario;

            // The contacts item is removed before the edit item, because removing index 0 first
            // would move contacts to index 0.
            if (!BaseApp.configuracoes.ConfigApp.AlteraContatosCadastroUsuario || !exibeAlterarDependenteEContatos)
            {
                ToolbarItems.RemoveAt(1);
            }

            // The edit item goes when none of the four editable-field settings is on, or when the
            // caller turns editing off. Returning here skips the check on other users.
            if ((!BaseApp.configuracoes.ConfigApp.AlteraNomeCadastroUsuario && 
                !BaseApp.configuracoes.ConfigApp.AlteraDataNascimentoCadastroUsuario && 
                !BaseApp.configuracoes.ConfigApp.AlteraNomeMaeCadastroUsuario &&
                !BaseApp.configuracoes.ConfigApp.AlteraEnderecoCadastroUsuario) || !exibeAlterarDependenteEContatos)
            {
                ToolbarItems.RemoveAt(0);
                return;
            }

            if (!BaseApp.configuracoes.EditarOutroUsuario)
            {
                // A user who may not edit others keeps no toolbar items for any dependent except
                // their own.
                if (dependente.id != BaseApp.usuarioLogado.codigoDependente)
                    ToolbarItems.Clear();
            }
        }
    }
}
