/*
 * Loads PinSS data for a dependent or an associate and publishes it to the Dependente or Associado
 * bindable property. Data comes from APIDependente, or from a Dependente passed in by the caller.
 * When the result has an empty name, the user is alerted and the app's main page is replaced with
 * the home screen. The home screen is a master layout or a plain navigation stack, as chosen by
 * BaseApp.configuracoes.usarMasterPage. The methods are async void, so callers cannot await them,
 * and each one reports its own exceptions in an alert. exibeCaixaProcessamento decides whether the
 * processing box is shown and later hidden.
 */
using IxvoZa.Associado.Apis;
using IxvoZa.Core.Models;
using IxvoZa.Planos.Associado;
using System;
using Xamarin.Forms;
namespace IxvoZa.Associado.ViewModels
{
    public class PinssInformacoesViewModel : PageViewModel
    {
        /// <summary>
        /// This is the private backing store; Dependente sets it and raises notification.
        /// </summary>
        Dependente dependente { get; set; }
        public Dependente Dependente
        {
            get => dependente;
            set
            {
                this.dependente = value;
                OnPropertyChanged(nameof( Dependente));
            }
        }

        /// <summary>
        /// This is the private backing store for Associado.
        /// </summary>
        IxvoZa.Core.Models.Associado associado { get; set; }
        public IxvoZa.Core.Models.Associado Associado
        {
            get => associado;
            set
            {
                this.associado = value;
                OnPropertyChanged(nameof(Associado));
            }
        }

        /// <summary>
        /// Fetches the dependent from the API.
        /// </summary>
        public virtual async void CarregaDadosDependente(bool exibeCaixaProcessamento = true)
        {
            try
            {

                if (exibeCaixaProcessamento)
                    ExibirCaixaProcessamento();
                var apidependente = new APIDependente();

                var dependente = await apidependente.dependentePinSS();
                // If the API returns null, reading Nome throws, and the catch below shows the
                // exception's message.
                if (!string.IsNullOrEmpty(dependente.Nome))
                {
                    Dependente = new Dependente();
                    Dependente = dependente;
                }
                else
                {
                    await pagina.DisplayAlert("", "Dependente nao encontrado.", "Ok");
                    // Replacing MainPage drops the whole navigation stack, including this page.
                    if (BaseApp.configuracoes.usarMasterPage)
                    {
                        Xamarin.Forms.Application.Current.MainPage = new Pages.PagMaster { Detail = new NavigationPage(new Pages.PagInicial()) };
                    }
                    else
                        Xamarin.Forms.Application.Current.MainPage = new NavigationPage(new Pages.PagPrincipal());
                }

            }
            catch (Exception exs)
            {
                await pagina.DisplayAlert("Erro", exs.Message, "Ok");
            }
            finally
            {
                // Hiding only when the box was shown keeps show and hide paired for callers that
                // pass false.
                if (exibeCaixaProcessamento)
                    OcultarCaixaProcessamento();
            }

        }

        /// <summary>
        /// This overload skips the API and uses the given Dependente, applying the same name check
        /// and the same fallback to the home screen.
        /// </summary>
        public virtual async void CarregaDadosDependente(Dependente dependente, bool exibeCaixaProcessamento = true)
        {
            try
            {

                if (exibeCaixaProcessamento)
                    ExibirCaixaProcessamento();

                if (!string.IsNullOrEmpty(dependente.nome))
                {
                    Dependente = new Dependente();
                    Dependente = dependente;
                }
                else
                {
                    await pagina.DisplayAlert("", "Dependente nao encontrado.", "Ok");
                    if (BaseApp.configuracoes.usarMasterPage)
                    {
                        Xamarin.Forms.Application.Current.MainPage = new Pages.PagMaster { Detail = new NavigationPage(new Pages.PagInicial()) };
                    }
                    else
                        Xamarin.Forms.Application.Current.MainPage = new NavigationPage(new Pages.PagPrincipal());
                }

            }
            catch (Exception exs)
            {
                await pagina.DisplayAlert("Erro", exs.Message, "Ok");
            }
            finally
            {
                if (exibeCaixaProcessamento)
                    OcultarCaixaProcessamento();
            }

        }

        /// <summary>
        /// Fetches the associate through portalPinSS and stores it in Associado, with the same
        /// fallback as the dependent loaders.
        /// </summary>
        public virtual async void CarregaDadosPortal(bool exibeCaixaProcessamento = true)
        {
            try
            {

                if (exibeCaixaProcessamento)
                    ExibirCaixaProcessamento();
                var apidependente = new APIDependente();

                var associado = await apidependente.portalPinSS();
                // An empty name in the loaded member counts as not found.
                if (!string.IsNullOrEmpty(associado.nome))
                {
                    Associado = new IxvoZa.Core.Models.Associado();
                    Associado = associado;
                }
                else
                {
                    // After the alert the app returns to the home screen in the same way as when
                    // no dependent is found.
                    await pagina.DisplayAlert("", "Associado nao encontrado.", "Ok");
                    if (BaseApp.configuracoes.usarMasterPage)
                    {
                        Xamarin.Forms.Application.Current.MainPage = new Pages.PagMaster { Detail = new NavigationPage(new Pages.PagInicial()) };
                    }
                    else
                        Xamarin.Forms.Application.Current.MainPage = new NavigationPage(new Pages.PagPrincipal());
                }

            }
            catch (Exception exs)
            {
                await pagina.DisplayAlert("Erro", exs.Message, "Ok");
            }
            finally
            {
                // Hidden only when it was shown at the start, as in the other loaders.
                if (exibeCaixaProcessamento)
                    OcultarCaixaProcessamento();
            }
        }
    }
}
