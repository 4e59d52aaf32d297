using IxvoZa.Associado.Apis;
using IxvoZa.Associado.Pages;
using IxvoZa.Core.Models;
using IxvoZa.Planos.Associado;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace IxvoZa.Associado.ViewModels
{
    /// <summary>
    /// Search form of the provider network. The callers pass (outros locais, minha cidade): other
    /// places searches by the state, city and neighbourhood picked on the page, my city by the
    /// member's registered city, and near me by the phone's position.
    /// </summary>
    public class RedeDeAtendimentoViewModel : PageViewModel
    {
        /// <summary>
        /// Ids written by the page's pickers; 0 means not chosen.
        /// </summary>
        public int PlanoId { get; set; }
        public int EspecialidadeId { get; set; }
        public int UfId { get; set; }
        public int CidadeId { get; set; }
        public int RegiaoMunicipioId { get; set; }
        public int BairroId { get; set; }

        /// <summary>
        /// Bound by the picker entries; the page writes the picked names straight into the
        /// entries.
        /// </summary>
        public Plano Plano { get; set; }
        public string Especialidade { get; set; }
        public Uf Uf { get; set; }
        public Cidade Cidade { get; set; }
        public RegiaoMunicipio RegiaoMunicipio { get; set; }
        public Bairro Bairro { get; set; }

        /// <summary>
        /// Free text typed by the member.
        /// </summary>
        public string Dentista { get; set; }
        public string NomeFantasia { get; set; }

        /// <summary>
        /// Shows the state, city and neighbourhood pickers.
        /// </summary>
        public bool OutrosLocais { get; set; }
        private readonly bool minhaCidade;

        public ICommand Procurar { get; set; }

        public RedeDeAtendimentoViewModel(bool outrosLocais, bool minhaCidade)
        {
            OutrosLocais = outrosLocais;
            this.minhaCidade = minhaCidade;
            Procurar = new Command(OnProcurar);
        }

        private async void OnProcurar()
        {
            try
            {
                ExibirCaixaProcessamento();

                var filtros = new FiltrosRedeDeAtendimento
                {
                    Token = BaseApp.usuarioLogado.tokenSessao,
                    Plano = PlanoId,
                    Dentista = Dentista,
                    Fantasia = NomeFantasia,
                    Especialidade = EspecialidadeId,
                    Uf = UfId,
                    Municipio = CidadeId,
                    RegiaoMunicipio = RegiaoMunicipioId,
                    Bairro = BairroId
                };

                if (!OutrosLocais && minhaCidade)
                {
                    // The member's registered state and city, as the booking flow uses them.
                    var info = await new APIAutenticacao().recuperarInformacao();
                    filtros.Uf = info.ufId;
                    filtros.Municipio = info.municipioId;
                }
                else if (!OutrosLocais)
                {
                    var localizacao = await BaseApp.LocalizacaoUsuario();
                    if (localizacao == null)
                        throw new Exception("Ocorreu um erro ao recuperar a sua localização.");
                    filtros.Latitude = localizacao.Latitude;
                    filtros.Longitude = localizacao.Longitude;
                }

                // An empty result comes back as the exception "Busca sem resultados.".
                var lista = await new APIRedeAtendimento().RedeAtendimento(filtros);
                await pagina.Navigation.PushAsync(new RedeAtendimentoFiltroPage(lista));
            }
            catch (Exception ex)
            {
                await pagina.DisplayAlert("", ex.Message, "Ok");
            }
            finally
            {
                OcultarCaixaProcessamento();
            }
        }
    }
}
