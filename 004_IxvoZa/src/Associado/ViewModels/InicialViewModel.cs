using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using IxvoZa.Associado.Apis;
using IxvoZa.Associado.Pages;
using IxvoZa.Core.Models;
using IxvoZa.Planos.Associado;
using Xamarin.Forms;

namespace IxvoZa.Associado.ViewModels
{
    /// <summary>
    /// Home page: member name and code, unread notification badge, banner carousel, social icons
    /// and the "Fale conosco" phone / WhatsApp shortcuts.
    /// </summary>
    public class InicialViewModel : PageViewModel
    {
        string nome;
        public string Nome { get => nome; set { nome = value; OnPropertyChanged(nameof(Nome)); } }

        string codigo;
        public string Codigo { get => codigo; set { codigo = value; OnPropertyChanged(nameof(Codigo)); } }

        bool contador;
        public bool Contador { get => contador; set { contador = value; OnPropertyChanged(nameof(Contador)); } }

        string quantidadeNotificacao;
        public string QuantidadeNotificacao { get => quantidadeNotificacao; set { quantidadeNotificacao = value; OnPropertyChanged(nameof(QuantidadeNotificacao)); } }

        // The bell always shows; the badge (Contador) only with unread notifications.
        bool isNotificacao = true;
        public bool IsNotificacao { get => isNotificacao; set { isNotificacao = value; OnPropertyChanged(nameof(IsNotificacao)); } }

        bool exibirIconeWhatsapp;
        public bool ExibirIconeWhatsapp { get => exibirIconeWhatsapp; set { exibirIconeWhatsapp = value; OnPropertyChanged(nameof(ExibirIconeWhatsapp)); } }

        bool facebook;
        public bool Facebook { get => facebook; set { facebook = value; OnPropertyChanged(nameof(Facebook)); } }

        bool instagram;
        public bool Instagram { get => instagram; set { instagram = value; OnPropertyChanged(nameof(Instagram)); } }

        bool linkedin;
        public bool Linkedin { get => linkedin; set { linkedin = value; OnPropertyChanged(nameof(Linkedin)); } }

        bool twitter;
        public bool Twitter { get => twitter; set { twitter = value; OnPropertyChanged(nameof(Twitter)); } }

        bool isCarrossel;
        public bool IsCarrossel { get => isCarrossel; set { isCarrossel = value; OnPropertyChanged(nameof(IsCarrossel)); } }

        ObservableCollection<ImagemCarrossel> views;
        public ObservableCollection<ImagemCarrossel> Views { get => views; set { views = value; OnPropertyChanged(nameof(Views)); } }

        ImagemCarrossel selectedItem;
        public ImagemCarrossel SelectedItem { get => selectedItem; set { selectedItem = value; OnPropertyChanged(nameof(SelectedItem)); } }

        /// <summary>
        /// No parameter opens every contact; "10" (the WhatsApp icon) opens only the WhatsApp ones.
        /// </summary>
        public ICommand AbrirFaleConosco { get; set; }

        public InicialViewModel()
        {
            AbrirFaleConosco = new Command<string>(async (tipoContato) =>
            {
                try
                {
                    if (string.IsNullOrEmpty(tipoContato))
                        await pagina.Navigation.PushAsync(new PagContato());
                    else
                        await pagina.Navigation.PushAsync(new PagContato(int.Parse(tipoContato)));
                }
                catch (Exception ex)
                {
                    await pagina.DisplayAlert("Erro", ex.Message, "OK");
                }
            });
        }

        /// <summary>
        /// Each social icon shows only when its link is set in the app settings.
        /// </summary>
        public void ConfiguraSociais()
        {
            var configApp = BaseApp.configuracoes.ConfigApp;
            Facebook = !string.IsNullOrEmpty(configApp?.facebook);
            Instagram = !string.IsNullOrEmpty(configApp?.instagram);
            Linkedin = !string.IsNullOrEmpty(configApp?.linkedin);
            Twitter = !string.IsNullOrEmpty(configApp?.twitter);
        }

        /// <summary>
        /// Unread notifications of the logged CPF, the same ones NotificacaoViewModel lists.
        /// </summary>
        public void ContadorNotifi()
        {
            var cpf = BaseApp.usuarioLogado?.cpf;
            var quantidade = BaseApp.Notificacoes == null || cpf == null ? 0 : BaseApp.Notificacoes.Count(x => cpf.Equals(x.cpfCnpjUsuario) && !x.Lida);
            QuantidadeNotificacao = quantidade.ToString();
            Contador = quantidade > 0;
        }

        /// <summary>
        /// Keeps the plan's contacts in BaseApp.ListaContatos; the WhatsApp icon shows when one of
        /// them is a WhatsApp contact (TipoContato 10). A failure leaves the icon hidden.
        /// </summary>
        public async Task BuscaContatos()
        {
            try
            {
                var api = new APIContato();
                BaseApp.ListaContatos = await api.Contato();
                ExibirIconeWhatsapp = BaseApp.ListaContatos.Any(x => x.TipoContato == 10);
            }
            catch (Exception ex)
            {
                ExibirIconeWhatsapp = false;
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Loads the banners meant for the member app: active, shown in the app, for members and
        /// not deleted. With none, or on a failure, the carousel stays hidden.
        /// </summary>
        public async Task CarregaImagens()
        {
            try
            {
                var api = new APIImagemCarrossel();
                var imagens = await api.Imagens();
                Views = new ObservableCollection<ImagemCarrossel>(imagens.Where(x => x.ativo == true && x.ExibeAPP == true && x.exibirAssociado == true && x.dataExclusao == null));
                IsCarrossel = Views.Count > 0;
            }
            catch (Exception ex)
            {
                IsCarrossel = false;
                Console.WriteLine(ex);
            }
        }
    }
}
