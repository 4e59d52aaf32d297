/*
 * Collects a new contact for a dependent and hands it to the view model to be included. The
 * constructor makes the view model the binding context, gives it this page and loads the
 * dependent's data. The type picker fills the type field, and the phone fields are checked when
 * they lose focus. The button validates the entry, normalizes the value for the chosen type and
 * builds a ContatoCompleto for IncluirContato.
 */
using IxvoZa.Associado.ViewModels;
using IxvoZa.Core.Behaviors;
using IxvoZa.Core.Extensions;
using IxvoZa.Core.Models;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Planos.Associado.Pages
{
    /// <seealso cref="Xamarin.Forms.ContentPage" />
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagContatosUsuarioIncluir : ContentPage
    {
		/// <summary>
		/// The dependent given to the constructor; its id becomes CodigoSequencial of each contact
		/// built here.
		/// </summary>
		private readonly Dependente _dependente;
        EditarDependenteViewModel EditarDependenteViewModel { get; set; }

        public PagContatosUsuarioIncluir(Dependente dependente)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            // The view model is created and bound first because the next three lines set and load
            // state on it.
            BindingContext = EditarDependenteViewModel = new EditarDependenteViewModel();
            EditarDependenteViewModel.pagina = this;
            EditarDependenteViewModel.Dependente = dependente;
            EditarDependenteViewModel.CarregaDadosDependente(dependente);
			_dependente = dependente;
        }

        void Button_Clicked(object sender, EventArgs e)
        {
            // A Tipo of 0 means no type has been chosen yet. The alert is not awaited, so focus
            // moves to the type field while the alert is showing.
            if (EditarDependenteViewModel.Tipo == 0)
            {
                DisplayAlert("Atenção", "Por favor, Informe o Tipo!", "OK");
                tipo.Focus();
                return;
            }
            else if (string.IsNullOrEmpty(fixo.Text) && string.IsNullOrEmpty(celular.Text) && string.IsNullOrEmpty(email.Text))
            {
                // Reached only when all three fields are empty. Focus goes to the field for the
                // type: 1 is the landline, 8 is the mobile, and any other type is e-mail.
                DisplayAlert("Atenção", "Por favor, informe o contato!", "OK");
                switch (EditarDependenteViewModel.Tipo)
                {
                    case 1:
                        fixo.Focus();
						return;
                    case 8:
                        celular.Focus();
						return;
                    default:
                        email.Focus();
						return;
                }
            }
            else
            {
                var telefone = "";
				// Only the field matching the type is read. The regex removes runs of characters
				// that are not letters or digits, so "(11) 3333-4444" becomes "1133334444".
				switch (EditarDependenteViewModel.Tipo)
                {
                    case 1:
                        telefone = System.Text.RegularExpressions.Regex.Replace(fixo.Text, "[^0-9a-zA-Z]+", string.Empty);
						break;
                    case 8:
                        telefone = System.Text.RegularExpressions.Regex.Replace(celular.Text, "[^0-9a-zA-Z]+", string.Empty);
						break;
                    default:
                        telefone = email.Text;
						break;
                }
                

                // Apart from the dependent id, the type, the value and the name, every field is a
                // fixed value, and both timestamps are the local time now.
                var contatoCompleto = new ContatoCompleto
                {
                    OrigemInformacao = 5,
                    CodigoSequencial = _dependente.id,
                    tteSequencial = EditarDependenteViewModel.Tipo,
                    Telefone = telefone,
                    tusDtCadastro = DateTime.Now,
                    tusDtAtualizacao = DateTime.Now,
                    tusQuantidade = 1,
                    Ativo = true,
                    NmContato = nmContato.Text,
                    tusCapturado = true,
                    iacId = 1,
                    cd_funcionarioAtualizacao = null,
                    fl_prioritario = true,
                    divulgar_rede = true,
                    executarTrigger = true,
                    fl_envioCrm = 0,
                    fl_envioFaturamento = 0,
                    tipoUsuarioAlteracao = 0,
                    UsuarioAlteracao = 0
                };
                // The page does not wait for the inclusion or check whether it succeeded.
                EditarDependenteViewModel.IncluirContato(contatoCompleto);
                return;


            }



        }

        async void ProcurarTipo_Tapped(object sender, EventArgs e)
        {


            // Waits for the view model's type selection and shows the returned text in the type
            // field.
            tipo.Text = await EditarDependenteViewModel.OnSelecionarTipo();
        }

        void fixo_Unfocused(object sender, Xamarin.Forms.FocusEventArgs e)
        {
			if (string.IsNullOrEmpty(fixo.Text))
			{
				return;
			}
			var telefone = System.Text.RegularExpressions.Regex.Replace(fixo.Text, "[^0-9a-zA-Z]+", string.Empty);
			// After stripping, fewer than 10 characters is rejected. For example, "(11) 3333-444"
			// gives 9 characters, so the field is cleared and an alert is shown.
			if (telefone.Length < 10)
			{
				fixo.Text = string.Empty;
				DisplayAlert("Atenção", "Descrição do contato invalido", "OK");
			}
		}
		void celular_Unfocused(object sender, Xamarin.Forms.FocusEventArgs e)
		{
			if (string.IsNullOrEmpty(celular.Text))
			{
				return;
			}
			var telefone = System.Text.RegularExpressions.Regex.Replace(celular.Text, "[^0-9a-zA-Z]+", string.Empty);
			// Mobiles need at least 11 characters. For example, "11 98888-7777" becomes
			// "11988887777", which is 11 characters, so it is kept.
			if (telefone.Length < 11)
			{
				celular.Text = string.Empty;
				DisplayAlert("Atenção", "Descrição do contato invalido", "OK");
			}
		}
	}
}
