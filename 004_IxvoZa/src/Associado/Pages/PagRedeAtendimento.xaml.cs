/*
 * A search form for the care network. The page builds a RedeDeAtendimentoViewModel as its binding
 * context, and each tap handler opens a modal picker page. Before the push, the handler clears the
 * matching label and id; afterwards it fills them from the object the picker passes to
 * ModalHandler. The view model holds the selected plan, specialty, state, city, region and
 * neighbourhood ids as shared state, and the handlers treat 0 as nothing chosen. The location
 * pickers form a chain: the city picker needs a state, the neighbourhood picker needs a city, and
 * choosing a state or city resets everything below it.
 */
using IxvoZa.Associado.Pages;
using IxvoZa.Associado.ViewModels;
using IxvoZa.Core.Configuracao;
using IxvoZa.Core.Models;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagRedeAtendimento : ContentPage
    {
        /// <summary>
        /// Kept so the tap handlers can write the selected ids into the same object that serves as
        /// BindingContext.
        /// </summary>
        private readonly Associado.ViewModels.RedeDeAtendimentoViewModel redeAtendimento;
        
        /// <summary>
        /// outrosLocais and minhaCidade are passed unchanged to the view model; the page itself does not
        /// read them.
        /// </summary>
        public PagRedeAtendimento(bool outrosLocais, bool minhaCidade = false)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");

            // Access registration runs on a thread-pool task that is never awaited, so the
            // constructor does not wait for it. Any exception is only written to the console and
            // is never shown to the user.
            Task.Run(() => {
                try
                {
                    Apis.APIAutenticacao apiAutenticacao = new Apis.APIAutenticacao();
                    apiAutenticacao.registrarAcesso(Core.Models.ModeloAcesso.AcessarTelasUtilidades);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
            });
            

            // Finds the menu item whose Tipo equals this page's runtime type. The null-conditional
            // chain yields null if any level of the configuration is missing or no item matches,
            // and then the title set in XAML is kept.
            string title = global::IxvoZa.Planos.Associado.BaseApp.configuracoes?.aplicacao?.menu?.itens?.FirstOrDefault(obj => obj.Tipo == GetType())?.Titulo;

            if (!string.IsNullOrEmpty(title))
                Title = title;

            // The one chained assignment makes the field and the BindingContext the same instance,
            // and pagina gets a reference back to this page.
            BindingContext = redeAtendimento = new Associado.ViewModels.RedeDeAtendimentoViewModel(outrosLocais, minhaCidade);
            redeAtendimento.pagina = this;
        }


        private async void ProcurarPlano_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The previous plan is cleared before the picker opens, so if the picker never
                // raises ModalHandler the plan stays empty with id 0.
                plano.Text = string.Empty;
                redeAtendimento.PlanoId = 0;
                PlanoPage PlanoPage = new PlanoPage();
                PlanoPage.ModalHandler += (object o, EventArgs args) =>
                {
                    // The picker hands over the chosen item as the sender. The lambda runs later,
                    // outside the try block, so a failed cast here is not caught by the alert
                    // below.
                    Plano Plano = (Plano)o;
                    plano.Text = Plano.Nome;
                    redeAtendimento.PlanoId = Plano.Id;
                };
                // The awaited push finishes once the page is shown; the choice itself arrives
                // later through ModalHandler.
                await Navigation.PushModalAsync(PlanoPage, true);
            }
            catch (Exception ex)
            {
                // Any failure while opening the picker is shown as an alert with an empty title
                // and the exception message.
                await DisplayAlert("", ex.Message, "Ok");
            }
        }

        private async void ProcurarEspecialidade_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Same clear-then-pick pattern as the plan picker.
                especialidade.Text = string.Empty;
                redeAtendimento.EspecialidadeId = 0;

                EspecialidadePage EspecialidadePage = new EspecialidadePage();
                EspecialidadePage.ModalHandler += (object o, EventArgs args) =>
                {
                    Especialidade Especialidade = (Especialidade)o;
                    especialidade.Text = Especialidade.Nome;
                    redeAtendimento.EspecialidadeId = Especialidade.Id;
                };
                await Navigation.PushModalAsync(EspecialidadePage, true);
            }
            catch (Exception ex)
            {
                await DisplayAlert("", ex.Message, "Ok");
            }
        }

        private async void ProcurarUf_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Changing the state invalidates city, region and neighbourhood, so all are cleared
                // together.
                uf.Text = string.Empty;
                redeAtendimento.UfId = 0;
                cidade.Text = string.Empty;
                redeAtendimento.CidadeId = 0;
                bairro.Text = string.Empty;
                redeAtendimento.BairroId = 0;
                regiaoMunicopio.Text = string.Empty;
                redeAtendimento.RegiaoMunicipioId = 0;

                UfPage UfPage = new UfPage();
                UfPage.ModalHandler += (object o, EventArgs args) =>
                {
                    Uf Uf = (Uf)o;
                    // The label shows the state's sigla, while the view model keeps its Id.
                    uf.Text = Uf.sigla.ToString();
                    redeAtendimento.UfId = Uf.Id;
                };
                await Navigation.PushModalAsync(UfPage, true);
            }
            catch (Exception ex)
            {
                await DisplayAlert("", ex.Message, "Ok");
            }
        }

        private async void ProcurarCidade_Tapped(object sender, EventArgs e)
        {
            try
            {
                // With no state chosen (UfId 0), only an alert appears and the current city,
                // region and neighbourhood are left untouched.
                if (redeAtendimento.UfId != 0)
                {
                    cidade.Text = string.Empty;
                    redeAtendimento.CidadeId = 0;
                    bairro.Text = string.Empty;
                    redeAtendimento.BairroId = 0;
                    regiaoMunicopio.Text = string.Empty;
                    redeAtendimento.RegiaoMunicipioId = 0;

                    // The city list is filtered by state and by the current specialty id, which is
                    // 0 when no specialty has been picked.
                    CidadePage CidadePage = new CidadePage(redeAtendimento.UfId, redeAtendimento.EspecialidadeId);
                    CidadePage.ModalHandler += (object o, EventArgs args) =>
                    {
                        Cidade Cidade = (Cidade)o;
                        cidade.Text = Cidade.Nome;
                        redeAtendimento.CidadeId = Cidade.Id;
                        // The region row's visibility is set only here, from the chosen city's
                        // ExigeRegiaoCep flag.
                        StlRegiaoMunicipio.IsVisible = Cidade.ExigeRegiaoCep;
                    };
                    await Navigation.PushModalAsync(CidadePage, true);
                }
                else
                {
                    await DisplayAlert("", "Selecione um estado.", "Ok");
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("", ex.Message, "Ok");
            }
        }
        
        /// <summary>
        /// The region picker lists the regions of the chosen city.
        /// </summary>
        private async void ProcurarRegiaoMunicipio_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The region id resets to 0; picking another state or city clears it too.
                regiaoMunicopio.Text = string.Empty;
                redeAtendimento.RegiaoMunicipioId = 0;

                // CidadeId is passed as it is, including 0.
                RegiaoMunicipioPage RegiaoMunicipioPage = new RegiaoMunicipioPage(redeAtendimento.CidadeId);
                RegiaoMunicipioPage.ModalHandler += (object o, EventArgs args) =>
                {
                    RegiaoMunicipio RegiaoMunicipio = (RegiaoMunicipio)o;
                    regiaoMunicopio.Text = RegiaoMunicipio.Nome;
                    redeAtendimento.RegiaoMunicipioId = RegiaoMunicipio.Id;
                };
                await Navigation.PushModalAsync(RegiaoMunicipioPage, true);
            }
            catch (Exception ex)
            {
                await DisplayAlert("", ex.Message, "Ok");
            }
        }

        private async void ProcurarBairro_Tapped(object sender, EventArgs e)
        {
            try
            {
                // A neighbourhood needs a city; with CidadeId 0, only an alert appears.
                if (redeAtendimento.CidadeId != 0)
                {
                    bairro.Text = string.Empty;
                    redeAtendimento.BairroId = 0;

                    BairroPage BairroPage = new BairroPage(redeAtendimento.CidadeId);
                    BairroPage.ModalHandler += (object o, EventArgs args) =>
                    {
                        Bairro Bairro = (Bairro)o;
                        bairro.Text = Bairro.Nome;
                        redeAtendimento.BairroId = Bairro.Id;
                    };
                    await Navigation.PushModalAsync(BairroPage, true);
                }
                else
                {
                    await DisplayAlert("", "Selecione uma cidade.", "Ok");
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("", ex.Message, "Ok");
            }
        }

        /// <summary>
        /// Delegates straight to the base back-button handling.
        /// </summary>
        protected override bool OnBackButtonPressed() => base.OnBackButtonPressed();
    }
}
