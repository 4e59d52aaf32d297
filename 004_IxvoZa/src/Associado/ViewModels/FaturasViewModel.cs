/*
 * Loads the member's invoices through the CarregarItens command and splits them into two bound
 * lists: Itens holds invoices whose tipoRecebimento is 'ABERTO', and ItensPagos holds the rest.
 * ParcelasPagas is copied from configuration on each load with data. The Expande flags are plain
 * bound properties that this code never sets. A null result, an empty result and any failure each
 * tell the user and pop the page.
 */
using IxvoZa.Associado.Apis;
using IxvoZa.Associado.Pages;
using IxvoZa.Core.Models;
using IxvoZa.Planos.Associado;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Forms;

namespace IxvoZa.Associado.ViewModels
{
    public class FaturasViewModel : PageViewModel
    {
        private ObservableCollection<Fatura> itens { get; set; }
        public ObservableCollection<Fatura> Itens { get => itens; set { itens = value; OnPropertyChanged(nameof(Itens)); } }

        private ObservableCollection<Fatura> itensPagos { get; set; }
        public ObservableCollection<Fatura> ItensPagos { get => itensPagos; set { itensPagos = value; OnPropertyChanged(nameof(ItensPagos)); } }

        private bool parcelasPagas { get; set; }
        public bool ParcelasPagas { get => parcelasPagas; set { parcelasPagas = value; OnPropertyChanged(nameof(ParcelasPagas)); } }

        private bool expandeParcelasPagas { get; set; }
        public bool ExpandeParcelasPagas { get => expandeParcelasPagas; set { expandeParcelasPagas = value; OnPropertyChanged(nameof(ExpandeParcelasPagas)); } }

        private bool expandeParcelasEmAberto { get; set; }
        public bool ExpandeParcelasEmAberto { get => expandeParcelasEmAberto; set { expandeParcelasEmAberto = value; OnPropertyChanged(nameof(ExpandeParcelasEmAberto)); } }

        public ICommand CarregarItens { get; set; }

        private void inicializador()
        {
            CarregarItens = new Command(OnCarregarItens);
        }

        public FaturasViewModel()
        {
            inicializador( );
        }

        public FaturasViewModel(ContentPage pagina) : base(pagina)
        {
            inicializador();
        }

        /// <summary>
        /// A null result is turned into an exception so it follows the same alert-and-pop path as
        /// any other failure. An empty list gets its own message and also pops the page.
        /// </summary>
        public async virtual void OnCarregarItens()
        {
            try
            {
                ExibirCaixaProcessamento();  
                var apiFaturas = new APIFaturas();
                List<Fatura> listaAberta = new List<Fatura>();
                List<Fatura> listaFechada = new List<Fatura>();

                var lstFaturas = await apiFaturas.recuperar( );
                if(lstFaturas == null)
                {
                    throw new Exception("Nenhuma fatura encontrada !");
                }

                if (lstFaturas.Count > 0)
                {
                    foreach (Fatura fatura in lstFaturas)
                    {
                        // The match is exact and case-sensitive, so any other value, including
                        // 'aberto', counts as paid. Example: ABERTO, PAGO, ABERTO gives two items
                        // in Itens and one in ItensPagos. A null tipoRecebimento throws and ends
                        // in the catch.
                        if (fatura.tipoRecebimento.Equals("ABERTO"))
                        {
                            listaAberta.Add(fatura);
                        }
                        else
                        {
                            listaFechada.Add(fatura);
                        }
                    }

                    // Set only when at least one invoice exists. On the empty path it keeps its
                    // previous value.
                    ParcelasPagas = BaseApp.configuracoes.ConfigApp.ExibirParcelasPagas;

                    // New collections replace the old ones, so each load raises one notification
                    // per list instead of one per item.
                    Itens = new ObservableCollection<Fatura>(listaAberta);
                    ItensPagos = new ObservableCollection<Fatura>(listaFechada);
                }
                else
                {
                    await pagina.DisplayAlert("", "Nenhuma informação para listagem", "Ok");
                    await pagina.Navigation.PopAsync();
                }
            }
            catch (Exception ex)
            {

                await pagina.DisplayAlert("", ex.Message, "OK");
                // After the error alert the page is popped, so a failed load returns the user to
                // the previous page.
                await pagina.Navigation.PopAsync();
            }
            finally
            {
                OcultarCaixaProcessamento();
            }

        }
    }
}
