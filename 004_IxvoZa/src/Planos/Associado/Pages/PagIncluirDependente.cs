/*
 * Collects a new dependent's details on a form, checks them on the submit button and sends an
 * IncluirDependente request through the view model. The shared DependentesViewModel holds the
 * chosen kinship, sex and plan lists. The tap handlers fill the kinship and sex fields from the
 * view model's pickers, and Button_Clicked reads the first item of each list. The focus-lost
 * handlers clear a bad CPF or payment month, so the submit checks for an empty field stop the
 * request.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxvoZa.Associado.Pages;
using IxvoZa.Core;
using IxvoZa.Core.Models;
using IxvoZa.Associado.ViewModels;

namespace IxvoZa.Planos.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagIncluirDependente : ContentPage
    {
        /// <summary>
        /// Shared with the XAML bindings and with Button_Clicked, which reads its Parentesco, Sexo
        /// and Plano lists.
        /// </summary>
        DependentesViewModel dependentesViewModel;
        /// <summary>
        /// Read only in the constructor, where it is handed to the view model, so changing it later
        /// has no effect.
        /// </summary>
        AcoesDependente acao = AcoesDependente.LISTA_NORMAL;
        /// <summary>
        /// Action and plan lookup are set on the view model before binding, and the join date
        /// defaults to today as dd/MM/yyyy (after binding, which would clear it) so it parses with
        /// the same format on submit.
        /// </summary>
        public PagIncluirDependente()
        {
            InitializeComponent();
            dependentesViewModel = new DependentesViewModel();
            dependentesViewModel.pagina = this;
            dependentesViewModel.Acao = acao;
            dependentesViewModel.OnSelecionarPlano();
            BindingContext = dependentesViewModel;
            dataAdesao.Text = DateTime.Now.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
        }


        /// <summary>
        /// A blank field is skipped so that leaving it empty shows no alert. An invalid CPF is
        /// cleared, so Button_Clicked then stops on the empty CPF check.
        /// </summary>
        private void CPF_Unfocused(object sender, FocusEventArgs e)
        {
            if (string.IsNullOrEmpty(cpf.Text))
                return;

            bool cpfValido = Utils.IsCpf(cpf.Text);
            if (!cpfValido)
            {
                cpf.Text = string.Empty;
                DisplayAlert("Atenção", "CPF Invalido", "OK");
            }
        }

        /// <summary>
        /// Checks fields in a fixed order: join date, name, kinship, sex, birth date, CPF, mother's
        /// name, plan and next payment. It stops at the first failure with an alert, and every
        /// check except join date also focuses the field.
        /// </summary>
        private void Button_Clicked(object sender, EventArgs e)
        {
            DateTime dtNascimento = new DateTime();
            DateTime dtDataAdesao = new DateTime();

            //validar
            #region Validar
            if(string.IsNullOrEmpty(dataAdesao.Text))
            {
                DisplayAlert("Atenção", "Por favor, Informe a data adesão!", "OK");
                return;
            }
            try
            {
                // The exact dd/MM/yyyy format needs two-digit day and month. For example,
                // "05/03/2024" parses, while "5/3/2024" throws, clears the field and returns.
                dtDataAdesao = DateTime.ParseExact(dataAdesao.Text, "dd/MM/yyyy", System.Globalization.CultureInfo.CreateSpecificCulture("pt-BR"));
            }
            catch (Exception )
            {
                dataAdesao.Text = string.Empty;
                DisplayAlert("Atenção", "Data adesão invalida!", "OK");
                return;
            }

            if (string.IsNullOrEmpty(nome.Text))
            {
                DisplayAlert("Atenção", "Por favor, Informe o nome!", "OK");
                nome.Focus();
                return;
            }
            if(dependentesViewModel.Parentesco == null)
            {
                DisplayAlert("Atenção", "Por favor, Informe o parentesco!", "OK");
                parentesco.Focus();
                return;
            }
            // The "--Selecione--" placeholder, compared ignoring case, counts as no choice.
            if (string.IsNullOrEmpty(sexo.Text) || sexo.Text.Equals("--Selecione--",StringComparison.OrdinalIgnoreCase))
            {
                DisplayAlert("Atenção", "Por favor, Informe o sexo!", "OK");
                sexo.Focus();
                return;
            }
            if (string.IsNullOrEmpty(nascimento.Text))
            {
                DisplayAlert("Atenção", "Por favor, Informe a data de nascimento!", "OK");
                nascimento.Focus();
                return;
            }
            try
            {
                dtNascimento = DateTime.ParseExact(nascimento.Text, "dd/MM/yyyy", System.Globalization.CultureInfo.CreateSpecificCulture("pt-BR"));
            }
            catch (Exception ex)
            {
                nascimento.Text = string.Empty;
                DisplayAlert("Atenção", "Data de nascimento invalida!", "OK");
                nascimento.Focus();
                return;
            }

            if (string.IsNullOrEmpty(cpf.Text))
            {
                DisplayAlert("Atenção", "Por favor, Informe o cpf!", "OK");
                cpf.Focus();
                return;
            }
            if (string.IsNullOrEmpty(nomeMae.Text))
            {
                DisplayAlert("Atenção", "Por favor, Informe o nome da mãe!", "OK");
                nomeMae.Focus();
                return;
            }
            // A null or empty plan list is rejected here because the request below takes
            // FirstOrDefault().Id from it.
            if (dependentesViewModel.Plano == null || dependentesViewModel.Plano.Count == 0)
            {
                DisplayAlert("Atenção", "Por favor, Informe o plano!", "OK");
                plano.Focus();
                return;
            }
            if (string.IsNullOrEmpty(proximoPagamento.Text))
            {
                DisplayAlert("Atenção", "Por favor, Informe o próximo pagamento!", "OK");
                proximoPagamento.Focus();
                return;
            }
            if (string.IsNullOrEmpty(proximoPagamento.Text))
            {
                DisplayAlert("Atenção", "Por favor, Informe o próximo pagamento!", "OK");
                proximoPagamento.Focus();
                return;
            }
            #endregion

            // The field holds a month and year (MM/yyyy), and prefixing "01/" turns it into the
            // first day of that month. A malformed value is cleared by proximoPagamento_Unfocused,
            // and an empty one is rejected above.
            DateTime fimCompetencia = DateTime.ParseExact("01/"+proximoPagamento.Text, "dd/MM/yyyy", System.Globalization.CultureInfo.CreateSpecificCulture("pt-BR"));

            
            // Fixed numeric fields are sent unchanged, and the contract number is the user's code
            // as text. mesAnoPrimeiroPagamento packs the month as yyyyMM: "03/2025" becomes
            // 01/03/2025, then "2025-03", then "202503", which gives 202503.
            IncluirDependente incluirDependente = new IncluirDependente()
            {
                token = BaseApp.usuarioLogado.tokenSessao, 
                tipoToken = 0, 
                codigoDependente = 0,
                codigoAssociado = BaseApp.usuarioLogado.codigoUsuario.Value, 
                cd_situacao = 16, 
                carenciaAtendimento = 0, 
                numeroContrato = BaseApp.usuarioLogado.codigoUsuario.ToString(), 
                codigoVendedor = 0, 
                codigoAdesionista = 0,
                nomeDependente = nome.Text, 
                codigoGrauParentesco = dependentesViewModel.Parentesco.FirstOrDefault().Id,
                sexo = dependentesViewModel.Sexo.FirstOrDefault(),
                dataNascimento = dtNascimento, 
                numeroCpfDependente = cpf.Text, 
                nomeMaeDependente = nomeMae.Text, 
                codigoPlano = dependentesViewModel.Plano.FirstOrDefault().Id,
                dataAssinaturaContrato = dtDataAdesao,
                mesAnoPrimeiroPagamento = Int32.Parse(fimCompetencia.ToString("yyyy-MM").Replace("-", string.Empty)),
                numeroCns = cns.Text
            };
            // Sending is left to the view model; nothing here awaits it or checks its result.
            dependentesViewModel.OnIncluirDependente(incluirDependente);
        }

        /// <summary>
        /// Sets only the displayed text, which the submit check compares with the placeholder. The
        /// request itself takes its sex from the view model's Sexo list.
        /// </summary>
        private async void ProcurarSexo_Tapped(object sender, EventArgs e)
        {
            sexo.Text  = await dependentesViewModel.OnSelecionarSexo();
        }

        /// <summary>
        /// Display only: validation and the request use the view model's Parentesco list, not this
        /// text.
        /// </summary>
        private async void ProcurarParentesco_Tapped(object sender, EventArgs e)
        {
            parentesco.Text = await dependentesViewModel.OnSelecionarGrauParentesco();
        }

        /// <summary>
        /// The parse only validates; its result is discarded. An empty field becomes "01/", which
        /// fails the parse, so leaving it blank also shows the alert.
        /// </summary>
        private void proximoPagamento_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                DateTime proximoPagamento = DateTime.ParseExact("01/"+this.proximoPagamento.Text, "dd/MM/yyyy", System.Globalization.CultureInfo.CreateSpecificCulture("pt-BR"));
            }
            catch (Exception ex)
            {
                // Clearing the field makes Button_Clicked's empty check block submission.
                proximoPagamento.Text = string.Empty;
                DisplayAlert("Atenção", "Data do próximo pagamento invalida, por gentileza Informe o mês e ano do próximo pagamento no formato mm/aaaa .", "OK");
            }
        }
    }
}
