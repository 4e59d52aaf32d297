/*
 * Adds Pix payment to the invoice view model. OnCarregarPixCopiaCola fetches the copy-and-paste
 * Pix code for an invoice into CodigoPix. The CopiarCodigoPix command then puts that code on the
 * clipboard and changes the button caption to confirm.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using IxvoZa.Associado.Apis;
using System.Threading.Tasks;
using IxvoZa.Core.Models;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Essentials;
using QRCoder;

namespace IxvoZa.Associado.ViewModels
{
    public class FaturaPixViewModel : FaturaViewModel
    {
        private string codigoPix { get; set; }
        public string CodigoPix { get => codigoPix; set { codigoPix = value; OnPropertyChanged(nameof(CodigoPix)); } }
        /// <summary>
        /// Button caption. It starts as 'Copiar' and is not reset after the first successful copy.
        /// </summary>
        public string copiarPix { get; set; } = "Copiar";
        public string CopiarPix { get => copiarPix; set { copiarPix = value; OnPropertyChanged(nameof(CopiarPix)); } }

        public ICommand CopiarCodigoPix { get; protected set; }

        public FaturaPixViewModel(Fatura fatura, string valorFinal, bool isBoleto)
            : base(fatura, valorFinal, isBoleto)
        {
            CopiarCodigoPix = new Command(OnCopiarCodigoPix);
        }

        /// <summary>
        /// Must complete before copying, because OnCopiarCodigoPix refuses an empty CodigoPix.
        /// </summary>
        public async Task OnCarregarPixCopiaCola(int faturaId)
        {
            try
            {
                ExibirCaixaProcessamento();
                CodigoPix = await new APIFaturas().recuperarPixCopia(faturaId);
                // vencimento comes from the base class's fatura, not from the faturaId argument.
                this.vencimento = fatura.vencimento;
            }
            catch (Exception ex)
            {
                await pagina.DisplayAlert("", ex.Message, "OK");
            }
            finally
            {
                OcultarCaixaProcessamento();
            }
        }

        public async void OnCopiarCodigoPix()
        {
            try
            {
                // A code that is empty or not loaded yet shows an alert instead of being copied.
                if (!string.IsNullOrEmpty(CodigoPix))
                {
                    await Clipboard.SetTextAsync(CodigoPix);
                    CopiarPix = "✔ Código copiado";
                }
                else
                {
                    await pagina.DisplayAlert("Erro", "Código inválido.", "OK");
                }
            }
            catch (Exception ex)
            {
                await pagina.DisplayAlert("Erro", ex.Message, "OK");
            }
        }
    }
}
