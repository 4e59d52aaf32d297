/*
 * Popup asking the user to rate the app. Both buttons first save through
 * APIAvaliacao.salvarDadosUsuario, passing reenvio, and then close the popup. Avaliar additionally
 * asks the platform IAplicacao service to open rating for this package. If the save fails, an
 * error alert is shown and the popup stays open.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using System.Windows.Input;
using Rg.Plugins.Popup.Services;
using IxvoZa.Associado.Apis;

namespace IxvoZa.Associado.ViewModels
{
    public class AvaliacaoAppViewModel : PopupPageViewModel
    {
        public ICommand BtnRecusar { set; get; }
        public ICommand BtnAvaliar { set; get; }
        /// <summary>
        /// Passed unchanged to salvarDadosUsuario by both buttons, so set it before either command
        /// runs.
        /// </summary>
        public bool reenvio { get; set; }

        private void inicializador()
        {
            BtnRecusar = new Command(OnRecusar);
            // Saving comes first, then closing the popup, then avaliarApp. If the save throws, the
            // popup stays and no rating screen opens.
            BtnAvaliar = new Command(
                async () =>
                {
                    try
                    {
                        APIAvaliacao api = new APIAvaliacao();

                        await api.salvarDadosUsuario(reenvio);

                        await PopupNavigation.Instance.PopAsync(true);
                        DependencyService.Get<IxvoZa.Core.IAplicacao>().avaliarApp(AppInfo.PackageName);
                    }
                    catch (Exception ex)
                    {
                        await pagina.DisplayAlert("Erro", ex.Message, "OK");
                    }
                }
            );
        }

        public AvaliacaoAppViewModel() : base()
        {
            inicializador(); //Carrega os comandos nos botões da página
        }

        public AvaliacaoAppViewModel(Rg.Plugins.Popup.Pages.PopupPage pagina) : base(pagina)
        {
            inicializador(); //Carrega os comandos nos botões da página
        }
        public bool Android { get; set; }

        public bool iOS { get; set; }

        /// <summary>
        /// As with Avaliar, a failed save keeps the popup open with an error alert.
        /// </summary>
        public async void OnRecusar() //Recusar o App
        {
            try
            {
                APIAvaliacao api = new APIAvaliacao();
                await api.salvarDadosUsuario(reenvio);
                await PopupNavigation.Instance.PopAsync(true);
            }
            catch (Exception ex)
            {
                await pagina.DisplayAlert("Erro", ex.Message, "OK");
            }
        }
    }
}
