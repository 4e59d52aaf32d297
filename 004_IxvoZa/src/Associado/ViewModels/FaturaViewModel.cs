/*
 * Backs an invoice screen. The constructor turns the displayed amount into the invoice's numeric
 * value, formats its due date as a label and creates the commands the view binds to. The payment
 * commands push the card, boleto or Pix page; card and Pix use a page type from
 * BaseApp.configuracoes when one is set, otherwise the built-in page. OnCarregarLinhaDigitavel
 * must succeed before copying or emailing, because it is the only method here that fills
 * LinhaDigitavel and vencimento. While the line is empty, both of those actions show "Código
 * inválido." instead.
 */
using System;
using IxvoZa.Core.Models;
using Xamarin.Forms;
using IxvoZa.Associado.Pages;
using IxvoZa.Associado.Apis;
using IxvoZa.Planos.Associado;
using System.Windows.Input;
using Math = System.Math;

namespace IxvoZa.Associado.ViewModels
{
    public class FaturaViewModel : PageViewModel
    {
        private string valorFinal { get; set; }
        /// <summary>
        /// Due date of the last loaded payment line. Only OnCarregarLinhaDigitavel sets it and only
        /// OnEnviarEmailLinhaDigitavel sends it; it is kept apart from fatura.vencimento.
        /// </summary>
        public string vencimento;

        public string ValorFinal
        {
            get
            {
                return valorFinal;
            }
            set
            {
                valorFinal = value;
                OnPropertyChanged(nameof(ValorFinal));
            }
        }

        /// <summary>
        /// Holds the invoice after the constructor has written valorTitulo and vencimentoExtenso
        /// into it; the payment commands read its id and vencimento from here.
        /// </summary>
        public Fatura fatura { get; set; }

        public string linhaDigitavel;

        public string LinhaDigitavel
        {
            get
            {
                return linhaDigitavel;
            }
            set
            {
                linhaDigitavel = value;
                OnPropertyChanged(nameof(LinhaDigitavel));
            }
        }
        /// <summary>
        /// Button caption. It starts as "Copiar" and becomes a confirmation after a successful
        /// copy; nothing in this class sets it back.
        /// </summary>
        public string copiarLinha { get; set; } = "Copiar";
        public string CopiarLinha
        {
            get
            {
                return copiarLinha;
            }
            set
            {
                copiarLinha = value;
                OnPropertyChanged(nameof(CopiarLinha));
            }
        }

        public bool isBoleto { get; set; }
        public bool IsBoleto
        {
            get
            {
                return isBoleto;
            }
            set
            {
                isBoleto = value;
                OnPropertyChanged(nameof(IsBoleto));
            }
        }

        public bool isCartao { get; set; }

        /// <summary>
        /// Turned on only by OnCarregarLinhaDigitavel, and only when ConfigApp.ExibeCartao is true;
        /// nothing here turns it off again.
        /// </summary>
        public bool IsCartao
        {
            get
            {
                return isCartao;
            }
            set
            {
                isCartao = value;
                OnPropertyChanged(nameof(IsCartao));
            }
        }

        public bool isPix { get; set; }

        public bool IsPix
        {
            get
            {
                return isPix;
            }
            set
            {
                isPix = value;
                OnPropertyChanged(nameof(IsPix));
            }
        }

        public ICommand CopiarLinhaDigitavel { get; protected set; }
        public ICommand EnviarEmailLinhaDigitavel { get; protected set; }
        public ICommand PagamentoCartao { get; protected set; }
        public ICommand PagamentoBoleto { get; protected set; }
        public ICommand PagamentoPix { get; protected set; }

        /// <summary>
        /// Creates every command; the constructor calls this, so the bindings exist as soon as the
        /// instance is built. The protected setters let a subclass replace a command afterwards.
        /// </summary>
        void inicializador()
        {
            CopiarLinhaDigitavel = new Command(OnCopiarLinhaDigitavel);
            EnviarEmailLinhaDigitavel = new Command(OnEnviarEmailLinhaDigitavel);
            PagamentoCartao = new Command(OnPagamentoCartao);
            PagamentoBoleto = new Command(OnPagamentoBoleto);
            PagamentoPix = new Command(OnPagamentoPix);
        }

        /// <summary>
        /// valorFinal is expected as a currency string such as "R$ 150,00"; only the "R$ " prefix
        /// is removed before parsing, so any other prefix or symbol makes double.Parse throw.
        /// </summary>
        public FaturaViewModel(Fatura fatura, string valorFinal, bool isBoleto)
        {
            // ValorFinal keeps the original text with its currency prefix, because the boleto and
            // Pix pages receive that text unchanged.
            ValorFinal = valorFinal;
            // The server writes amounts in Brazilian format ("89,90"), whatever the device culture.
            fatura.valorTitulo = double.Parse(valorFinal.Replace("R$ ", "").Trim(), System.Globalization.CultureInfo.CreateSpecificCulture("pt-BR"));
            IsBoleto = isBoleto;
            // DiaMesAnoExtenso expects fatura.vencimento in dd/MM/yyyy form; a string shorter than
            // six characters makes Substring throw out of the constructor.
            fatura.vencimentoExtenso = DiaMesAnoExtenso(fatura.vencimento);
            this.fatura = fatura;
            inicializador();
        }

        public virtual async void OnPagamentoCartao()
        {
            // With no override type configured, the built-in PagPagamentoCartao is pushed. A
            // configured type must have a constructor taking the Fatura, since
            // Activator.CreateInstance picks the constructor by the argument given, and the
            // created object must be a Page for the cast.
            if (BaseApp.configuracoes.pagPagamentoCartao == null) {
                await pagina.Navigation.PushAsync(new PagPagamentoCartao(fatura));
            } else {
            await pagina.Navigation.PushAsync((Xamarin.Forms.Page)Activator.CreateInstance(BaseApp.configuracoes.pagPagamentoCartao, fatura));
            }
        }

        public virtual async void OnPagamentoBoleto()
        {
            // Passes the amount as display text, prefix included, rather than the parsed
            // valorTitulo.
            await pagina.Navigation.PushAsync(new PagFaturaBoleto(fatura.id, fatura.vencimento, ValorFinal, true));
        }

        public virtual async void OnPagamentoPix()
        {
            // Same override pattern as card payment, but a configured Pix page must accept four
            // arguments in this order: id, due date, amount text and the boolean.
            await pagina.Navigation.PushAsync(BaseApp.configuracoes.pagFaturaPix != null ?
                                                              (Xamarin.Forms.Page)Activator.CreateInstance(BaseApp.configuracoes.pagFaturaPix, fatura.id, fatura.vencimento, ValorFinal, false) :
                                                              new PagFaturaPix(fatura.id, fatura.vencimento, ValorFinal, false));
        }

        public async void OnCarregarLinhaDigitavel(int faturaId, string vencimento)
        {
            try
            {
                // The processing box is hidden in finally, so it also closes when the request
                // fails and the error alert is shown.
                ExibirCaixaProcessamento();
                this.LinhaDigitavel = await new APIFaturas().recuperarLinhaDigitavel(faturaId, vencimento);
                // vencimento is stored only after the line arrives, so a failed request keeps the
                // previous line and due date.
                this.vencimento = vencimento;

                if (BaseApp.configuracoes.ConfigApp.ExibeCartao)
                {
                    IsCartao = true;
                }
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

        public async void OnCopiarLinhaDigitavel()
        {
            try
            {
                // Checks the backing field, which holds the same value as LinhaDigitavel; empty
                // means no line has been loaded successfully yet.
                if (!string.IsNullOrEmpty(linhaDigitavel))
                {
                    await Xamarin.Essentials.Clipboard.SetTextAsync(LinhaDigitavel);
                    CopiarLinha = "✔ Código copiado";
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

        public virtual async void OnEnviarEmailLinhaDigitavel()
        {
            try
            {
                if (!string.IsNullOrEmpty(linhaDigitavel))
                {
                    APIFaturas api = new APIFaturas();
                    // Sends the stored due date together with the line and shows whatever message
                    // the server returns; a failed call reaches the catch and shows its message.
                    string message = await api.enviarEmailLinhaDigitavel(vencimento, LinhaDigitavel);
                    await pagina.DisplayAlert("Linha Digitável", message, "OK");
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

        /// <summary>
        /// Reads a dd/MM/yyyy string. Characters 3–4 select the month abbreviation, characters 0–1
        /// give the day and everything from index 6 gives the year. For example, day 15 with month
        /// 07 yields "Vencimento 15 JUL " followed by the year text. An unrecognised month leaves
        /// an empty abbreviation, which puts two spaces between day and year. Input shorter than
        /// six characters throws in Substring.
        /// </summary>
        public string DiaMesAnoExtenso(string data)
        {
            var mes = "";

            if (data.Substring(3, 2) == "01")
                mes = "Jan";
            else if (data.Substring(3, 2) == "02")
                mes = "Fev";
            else if (data.Substring(3, 2) == "03")
                mes = "Mar";
            else if (data.Substring(3, 2) == "04")
                mes = "Abr";
            else if (data.Substring(3, 2) == "05")
                mes = "Mai";
            else if (data.Substring(3, 2) == "06")
                mes = "Jun";
            else if (data.Substring(3, 2) == "07")
                mes = "Jul";
            else if (data.Substring(3, 2) == "08")
                mes = "Ago";
            else if (data.Substring(3, 2) == "09")
                mes = "Set";
            else if (data.Substring(3, 2) == "10")
                mes = "Out";
            else if (data.Substring(3, 2) == "11")
                mes = "Nov";
            else if (data.Substring(3, 2) == "12")
                mes = "Dez";
            else
                mes = "";

            return "Vencimento " + data.Substring(0, 2) + " " + mes.ToUpper() + " " + data.Substring(6);
        }

        /// <summary>
        /// Same month lookup as DiaMesAnoExtenso without the year, so only the first five
        /// characters are read; for example, day 03 with month 12 gives "Vencimento 03 DEZ".
        /// </summary>
        public string DiaMesExtenso(string data)
        {
            var mes = "";

            if (data.Substring(3, 2) == "01")
                mes = "Jan";
            else if (data.Substring(3, 2) == "02")
                mes = "Fev";
            else if (data.Substring(3, 2) == "03")
                mes = "Mar";
            else if (data.Substring(3, 2) == "04")
                mes = "Abr";
            else if (data.Substring(3, 2) == "05")
                mes = "Mai";
            else if (data.Substring(3, 2) == "06")
                mes = "Jun";
            else if (data.Substring(3, 2) == "07")
                mes = "Jul";
            else if (data.Substring(3, 2) == "08")
                mes = "Ago";
            else if (data.Substring(3, 2) == "09")
                mes = "Set";
            else if (data.Substring(3, 2) == "10")
                mes = "Out";
            else if (data.Substring(3, 2) == "11")
                mes = "Nov";
            else if (data.Substring(3, 2) == "12")
                mes = "Dez";
            else
                mes = "";

            return "Vencimento " + data.Substring(0, 2) + " " + mes.ToUpper();
        }
    }
}
