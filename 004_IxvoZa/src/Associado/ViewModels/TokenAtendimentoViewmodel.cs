/*
 * Drives the screen that issues and shows a service token for one dependant. The bound GerarToken
 * command asks the API to create a token, then loads it back through buscaTokenAtendimento.
 * Loading publishes the token code, starts the expiry countdown and renders the code as a QR
 * image. The countdown in cronometroToken switches between showing the token and showing the
 * generate button by setting IsVisibleToken and IsVisibleBtnGeraToken. ExpiracaoToken formats the
 * remaining time as zero-padded parts for the label.
 */
using Newtonsoft.Json;
using QRCoder;
using IxvoZa.Core.Models;
using IxvoZa.Planos.Associado;
using IxvoZa.Planos.Associado.Apis;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace IxvoZa.Associado.ViewModels
{
    public class TokenAtendimentoViewModel : PageViewModel
    {
        private ImageSource qrCode;
        public IxvoZa.Core.Models.TokenAtendimento tokenAtendimento { get; set; }
        public int dependenteId { get; set; }
        public ImageSource QRCode { get => qrCode; set { qrCode = value; OnPropertyChanged("QRCode"); } }
        public string TempoSelecionado { get; set; }
        private string codigoToken { get; set; }
        public string CodigoToken { get => codigoToken; set { codigoToken = value; OnPropertyChanged("CodigoToken"); } }

        private string lblExpiracaoToken { get; set; }
        public string LblExpiracaoToken { get => lblExpiracaoToken; set { lblExpiracaoToken = value; OnPropertyChanged("LblExpiracaoToken"); } }

        private bool isVisibleToken { get; set; }

        public bool IsVisibleToken { get => isVisibleToken; set { isVisibleToken = value; OnPropertyChanged("IsVisibleToken"); } }

        private bool isVisibleSucesso { get; set; }

        public bool IsVisibleSucesso { get => isVisibleSucesso; set { isVisibleSucesso = value; OnPropertyChanged("IsVisibleSucesso"); } }

        private bool isVisibleBtnGeraToken = new bool();

        public bool IsVisibleBtnGeraToken { get => isVisibleBtnGeraToken; set { isVisibleBtnGeraToken = value; OnPropertyChanged("IsVisibleBtnGeraToken"); } }


        public System.Windows.Input.ICommand GerarToken { get; set; }

        /// <summary>
        /// The dependant id is fixed here; every later API call in this class uses it.
        /// </summary>
        public TokenAtendimentoViewModel(int dependenteId)
        {
            this.dependenteId = dependenteId;
            GerarToken = new Command(OnGerarToken);
            IsVisibleSucesso = false;
        }

        /// <summary>
        /// Command handler for GerarToken, so it is async void and reports every failure as an
        /// alert. The processing overlay is hidden in finally whether generation succeeds, fails or
        /// throws.
        /// </summary>
        public async void OnGerarToken()
        {
            try
            {
                ExibirCaixaProcessamento();
                var api = new APITokenAtendimento();
                // An id of 0 is rejected before any API call is made.
                if (dependenteId != 0)
                {
                    var success = await api.geraTokenAtendimento(dependenteId);
                    if (success)
                    {
                        // The token is read back from the API after creation; the success flag is
                        // raised only after that read finishes.
                        await buscaTokenAtendimento();
                        IsVisibleSucesso = true;
                    }
                    else
                    {

                        await pagina.DisplayAlert("", "Ocorreu um erro ao gerar o token.", "OK");
                    }
                }
                else
                {
                    await pagina.DisplayAlert("Erro", "Codigo do dependente inválido.", "OK");
                }
            }
            catch (System.Exception ex)
            {
                await pagina.DisplayAlert("Erro", ex.Message, "OK");
            }
            finally { OcultarCaixaProcessamento(); }
        }


        /// <summary>
        /// Loads the current token for the dependant, or switches to the generate-button state when
        /// the API returns null. Any exception, including a date parse failure inside
        /// cronometroToken, ends in an alert.
        /// </summary>
        public async System.Threading.Tasks.Task buscaTokenAtendimento()
        {
            try
            {
                var api = new APITokenAtendimento();
                IxvoZa.Core.Models.TokenAtendimento tok = await api.buscaTokenAtendimento(dependenteId);
                if (tok != null)
                {


                    tokenAtendimento = tok;
                    CodigoToken = tok.token;
                    // Runs before the QR image is built, so a parse exception here leaves the new
                    // code shown but the QR image unchanged.
                    cronometroToken();

                    var gerador = new QRCodeGenerator();
                    // Builds the QR code with error-correction level Q and renders it as PNG at 20
                    // pixels per module.
                    var qrData = gerador.CreateQrCode(tok.token, QRCodeGenerator.ECCLevel.Q);
                    var arquivoQrCode = new PngByteQRCode(qrData);
                    byte[] qrCodeBytes = arquivoQrCode.GetGraphic(20);
                    // The factory makes a new MemoryStream over the same bytes each time the image
                    // source is read.
                    QRCode = ImageSource.FromStream(() => new System.IO.MemoryStream(qrCodeBytes));
                }
                else
                {
                    IsVisibleToken = false;
                    IsVisibleBtnGeraToken = true;

                    // Set without raising a change notification, so a bound view only sees it on
                    // its next read of the property.
                    TempoSelecionado = "15 minutos";

                }
            }
            catch (System.Exception ex)
            {
                await pagina.DisplayAlert("Erro", ex.Message, "OK");
            }


        }

        /// <summary>
        /// Needs tokenAtendimento to be set. Expiry is the creation time plus
        /// tempoValidadeTokenAppAssociado minutes, measured against the server's current time.
        /// Example: creation 10:00:00, validity 15, server time 10:05:00, so 600 seconds remain and
        /// the first tick shows 00:10:00.
        /// </summary>
        private void cronometroToken()
        {
            ExpiracaoToken ExpiracaoToken = new ExpiracaoToken();

            System.Globalization.CultureInfo ptBR = new System.Globalization.CultureInfo("pt-BR", false);
            DateTime HoraAtual = Convert.ToDateTime(DateTime.ParseExact(tokenAtendimento.dataHoraAtual, "dd/MM/yyyy HH:mm:ss", ptBR));
            // Both server dates must match dd/MM/yyyy HH:mm:ss exactly, or ParseExact throws.
            DateTime HoraExpiracao = Convert.ToDateTime(DateTime.ParseExact(tokenAtendimento.dataCadastro, "dd/MM/yyyy HH:mm:ss", ptBR)).AddSeconds(tokenAtendimento.tempoValidadeTokenAppAssociado * 60);
            System.TimeSpan results = HoraExpiracao - HoraAtual;
            if (results.TotalSeconds <= 0)
            {
                IsVisibleBtnGeraToken = true;
                IsVisibleToken = false;
            }
            else
            {
                IsVisibleToken = true;
                IsVisibleBtnGeraToken = false;
                // Ticks every second. The remaining time is recomputed from the server time, which
                // is advanced locally by one second per tick, not from the device clock.
                Device.StartTimer(System.TimeSpan.FromSeconds(1), () =>
                {
                    System.TimeSpan results2 = HoraExpiracao - HoraAtual;
                    ExpiracaoToken.Timespan = results2;
                    // The label is updated before the zero check, so the last tick shows 00:00:00
                    // before the token is hidden.
                    LblExpiracaoToken = ExpiracaoToken.Hours + ":" + ExpiracaoToken.Minutes + ":" + ExpiracaoToken.Seconds;
                    if (results2.TotalSeconds <= 0)
                    {
                        IsVisibleBtnGeraToken = true;
                        IsVisibleToken = false;
                        return false; // return false to stop timer for this particular countdown
                    }
                    HoraAtual = HoraAtual.AddSeconds(1);
                    return true; // return true to repeat counting, false to stop timer
                });
            }
        }

    }

    /// <summary>
    /// Holds a TimeSpan and exposes its hour, minute and second components as two-digit strings for
    /// the countdown label.
    /// </summary>
    public class ExpiracaoToken
    {
        public DateTime date { get; set; }
        public TimeSpan Timespan { get; set; }
        public string Hours { get { return Timespan.Hours.ToString("00"); } }
        public string Minutes { get { return Timespan.Minutes.ToString("00"); } }
        public string Seconds { get { return Timespan.Seconds.ToString("00"); } }
    }

}
