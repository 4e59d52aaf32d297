/*
 * Shows a password-change screen whose bindings all go to a TrocaSenhaViewModel. Each constructor
 * builds that view model, makes it the page's BindingContext, hands it a reference back to the
 * page and sets its ReLogar flag. The CPF comes either from the logged-in user or from the caller.
 */
using IxvoZa.Associado.ViewModels;
using IxvoZa.Planos.Associado;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagTrocarSenha : ContentPage
    {
        /// <summary>
        /// Same instance as the BindingContext, kept typed so the constructors can set its flags
        /// after binding.
        /// </summary>
        TrocaSenhaViewModel TrocaSenhaViewModel;
        public PagTrocarSenha()
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            // Reads the CPF from BaseApp.usuarioLogado, so a logged-in user must already be set
            // when this overload is used.
            this.BindingContext = TrocaSenhaViewModel = new TrocaSenhaViewModel(BaseApp.usuarioLogado.cpf);
            // Gives the view model a reference to this page.
            TrocaSenhaViewModel.pagina = this;
            TrocaSenhaViewModel.ReLogar = false;
        }

        public PagTrocarSenha(bool reLogar = false)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            this.BindingContext = TrocaSenhaViewModel = new TrocaSenhaViewModel(BaseApp.usuarioLogado.cpf);
            TrocaSenhaViewModel.pagina = this;
            TrocaSenhaViewModel.ReLogar = reLogar;
        }

        public PagTrocarSenha(string cpf = "", bool reLogar = false)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            // Takes the CPF from the caller instead of the logged-in user; it defaults to an empty
            // string.
            this.BindingContext = TrocaSenhaViewModel = new TrocaSenhaViewModel(cpf);
            TrocaSenhaViewModel.pagina = this;
            TrocaSenhaViewModel.ReLogar = reLogar;
        }

        public PagTrocarSenha(string cpf = "", string senha = "", bool reLogar = false, bool esqueceuSenha = false)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            // Only this overload passes a password and sets esqueceuSenha; the others leave
            // esqueceuSenha at the view model's own value.
            this.BindingContext = TrocaSenhaViewModel = new TrocaSenhaViewModel(cpf, senha);
            TrocaSenhaViewModel.pagina = this;
            TrocaSenhaViewModel.ReLogar = reLogar;
            TrocaSenhaViewModel.esqueceuSenha = esqueceuSenha;
        }
    }
}
