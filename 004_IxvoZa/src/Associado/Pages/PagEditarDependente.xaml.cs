/*
 * Page for editing one dependent's record, bound to an EditarDependenteViewModel that also holds
 * the dependent and a reference back to the page. The save button checks fields in order, stopping
 * at the first failure with an alert and focus on that entry, then builds a DependenteEditar and
 * passes it to the view model. Leaving the CEP field either asks the view model to load that
 * address or clears the address fields.
 */
using IxvoZa.Planos.Associado;
using IxvoZa.Associado.ViewModels;
using IxvoZa.Core.Controls;
using IxvoZa.Core.Models;
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Text.RegularExpressions;

namespace IxvoZa.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagEditarDependente : ContentPage
    {
        EditarDependenteViewModel editarDependenteViewModel { get; set; }
        public PagEditarDependente(Dependente dependente)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            BindingContext = editarDependenteViewModel = new EditarDependenteViewModel();
            editarDependenteViewModel.pagina = this;

            // Dependente must be set here because Button_Clicked later reads its id and
            // parentesco.
            editarDependenteViewModel.Dependente = dependente;

            editarDependenteViewModel.CarregaDadosDependente(dependente);

        }
        private async void Button_Clicked(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(nome.Text))
            {
                await DisplayAlert("Atenção", "Por favor, Informe o nome!", "OK");
                nome.Focus();
                return;
            }
            DateTime _nascimento;
            try
            {
                // The pattern needs two-digit day and month, so "05/03/2010" parses but "5/3/2010"
                // fails; a parse failure or empty text lands in the catch, which clears the field.
                _nascimento = DateTime.ParseExact(nascimento.Text, "dd/MM/yyyy", CultureInfo.CreateSpecificCulture("pt-BR"));
            }
            catch
            {
                nascimento.Text = string.Empty;
                await DisplayAlert("Atenção", "Data de nascimento invalida!", "OK");
                nascimento.Focus();
                return;
            }
            if (string.IsNullOrEmpty(nomeMae.Text))
            {
                await DisplayAlert("Atenção", "Por favor, Informe o nome da mãe!", "OK");
                nomeMae.Focus();
                return;
            }
            // Only a dependent whose parentesco is "TITULAR", in any letter case, must give CEP
            // and number.
            if (editarDependenteViewModel.Dependente.parentesco.ToUpper().Equals("TITULAR"))
            {
                if (string.IsNullOrEmpty(cep.Text))
                {
                    await DisplayAlert("Atenção", "Por favor, Informe o CEP!", "OK");
                    cep.Focus();
                    return;
                }
                if (string.IsNullOrEmpty(EndNumero.Text))
                {
                    await DisplayAlert("Atenção", "Por favor, Informe o número!", "OK");
                    EndNumero.Focus();
                    return;
                }
            }

            // LogCep drops every non-alphanumeric character, so "12345-678" becomes "12345678"; an
            // empty number is sent as 0.
            var dep = new DependenteEditar()
            {
                Id = editarDependenteViewModel.Dependente.id,
                Token = BaseApp.usuarioLogado.tokenSessao,
                NomeDependente = nome.Text,
                DataNascimento = _nascimento,
                NomeMaeDependente = nomeMae.Text,
                LogCep = Regex.Replace(cep.Text ?? string.Empty, "[^0-9a-zA-Z]+", ""),
                EndNumero = string.IsNullOrEmpty(EndNumero.Text) ? 0 : Convert.ToInt32(EndNumero.Text),
                EndComplemento = EndComplemento.Text
            };
            await editarDependenteViewModel.EditarDependente(dep);

        }

        private void cep_Unfocused(object sender, FocusEventArgs e)
        {
            if (!string.IsNullOrEmpty(cep.Text))
            {
                editarDependenteViewModel.CarregaDadosEndereco(cep.Text);
                return;
            }
            // With no CEP, the street, district and state fields are cleared.
            EndLogradouro.Text = string.Empty;
            bairro.Text = string.Empty;
            bairroUf.Text = string.Empty;

        }
    }
}
