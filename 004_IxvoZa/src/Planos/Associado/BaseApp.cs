using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using IxvoZa.Associado.Apis;
using IxvoZa.Associado.Pages;
using IxvoZa.Core;
using IxvoZa.Core.Configuracao;
using IxvoZa.Core.Models;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

[assembly: XamlCompilation(XamlCompilationOptions.Compile)]

namespace IxvoZa.Planos.Associado
{
    /// <summary>
    /// The app's base: keeps the settings and the signed-in member for every page and API class,
    /// loads the server's app settings before the login page, holds the shared styles, and keeps
    /// on the phone what must outlive a restart (notifications, saved cards, buyer e-mail, LGPD).
    /// </summary>
    public class BaseApp : Application
    {
        public static Configuracoes configuracoes { get; set; }

        private static Usuario usuario;
        public static Usuario usuarioLogado
        {
            get { return usuario; }
            set
            {
                usuario = value;
                if (!string.IsNullOrEmpty(value?.email))
                    Preferences.Set("Email", value.email);
            }
        }

        public static string versao => DependencyService.Get<IAplicacao>()?.versao;

        /// <summary>
        /// Session of the two-factor check made before a login; no page of this app opens one.
        /// </summary>
        public static string tokenSessaoSemLogin { get; set; }

        public static EventHandler LoginRealizado;
        public static EventHandler LogoutRealizado;

        public static List<Contato> ListaContatos { get; set; }

        public static List<Notificacao> Notificacoes
        {
            get { return Ler<List<Notificacao>>("Notificacoes"); }
            set { Gravar("Notificacoes", value); }
        }

        public static List<PagamentoCartaoCredito> DadosCartao
        {
            get { return Ler<List<PagamentoCartaoCredito>>("DadosCartao"); }
            set { Gravar("DadosCartao", value); }
        }

        public static string Email => Preferences.Get("Email", usuarioLogado?.email ?? "");

        public static bool LgpdAceita
        {
            get { return Preferences.Get("LgpdAceita", false); }
            set { Preferences.Set("LgpdAceita", value); }
        }

        public BaseApp(Configuracoes configuracoes)
        {
            BaseApp.configuracoes = configuracoes;
            // The pages use the toolkit's expander and effects from XAML.
            Xamarin.CommunityToolkit.Helpers.XCT.Init();
            CriarRecursos();
        }

        /// <summary>
        /// The API classes read their addresses from Preferences and the login page reads the
        /// server's settings, so both are in place before the first page is built.
        /// </summary>
        protected override async void OnStart()
        {
            Preferences.Set("webApi", configuracoes.webApi);
            Preferences.Set("webApiV2", configuracoes.webApiV2);

            try
            {
                configuracoes.ConfigApp = await new APIConfiguracaoApp().ConfiguracaoApp(configuracoes.IdAppConfiguracao);
            }
            catch (Exception)
            {
                // Without the server the defaults (every optional feature off) let the login page open.
                configuracoes.ConfigApp = new ConfiguracoesApp();
            }

            MainPage = new NavigationPage((Page)Activator.CreateInstance(configuracoes.paginaLogin));
        }

        /// <summary>
        /// Masks personal data for LGPD: tipo 1 a name (first name kept, the other names reduced to
        /// their initial), tipo 2 a CPF (only the middle six digits shown).
        /// </summary>
        public static string LGPDMascaraDado(string valor, int tipo)
        {
            if (string.IsNullOrWhiteSpace(valor))
                return valor;

            if (tipo == 1)
            {
                var nomes = valor.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                return string.Join(" ", nomes.Select((nome, i) => i == 0 || nome.Length < 3 ? nome : nome.Substring(0, 1) + new string('*', nome.Length - 1)));
            }

            if (tipo == 2)
            {
                var digitos = new string(valor.Where(char.IsDigit).ToArray());
                if (digitos.Length == 11)
                    return $"***.{digitos.Substring(3, 3)}.{digitos.Substring(6, 3)}-**";
            }

            return valor;
        }

        /// <summary>
        /// The phone's position from its GPS, as the app's own location model.
        /// </summary>
        public static async Task<Localizacao> LocalizacaoUsuario()
        {
            var posicao = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Medium));

            return posicao == null ? null : new Localizacao
            {
                Latitude = posicao.Latitude.ToString(CultureInfo.InvariantCulture),
                Longitude = posicao.Longitude.ToString(CultureInfo.InvariantCulture)
            };
        }

        /// <summary>
        /// Opens the page a campaign or push notification names in its click action, e.g.
        /// "pagAvaliacao_ultimo-data=05/03/2024", "pagfichaclinica_realizados" (the done procedures,
        /// of the day after "-data=" when given), "pagagenda-data=05/03/2024" (the booking of that
        /// day) or a web address.
        /// </summary>
        public static async Task AcionaCampanha(string clickActionValue, bool abrirPagina)
        {
            if (string.IsNullOrEmpty(clickActionValue) || !abrirPagina)
                return;

            var acao = clickActionValue.ToLower();
            var data = acao.Contains("-data=") ? clickActionValue.Split('=')[1] : "";
            Page pagina;

            if (acao.Contains("pagavaliacao"))
                pagina = new PagAvaliacao(clickActionValue, true);
            else if (acao.Contains("pagfichaclinica"))
                pagina = new PagFichaClinica(true, data != "", data);
            else if (acao.Contains("pagagenda"))
                pagina = new PagAgendaHorariosMarcados(data, false);
            else if (Uri.IsWellFormedUriString(clickActionValue, UriKind.Absolute))
            {
                await Browser.OpenAsync(clickActionValue);
                return;
            }
            else
                return;

            var navegacao = Current.MainPage is MasterDetailPage master ? master.Detail.Navigation : Current.MainPage.Navigation;
            await navegacao.PushAsync(pagina);
        }

        private static T Ler<T>(string chave) where T : class
        {
            var texto = Preferences.Get(chave, null);
            return string.IsNullOrEmpty(texto) ? null : JsonConvert.DeserializeObject<T>(texto);
        }

        private static void Gravar(string chave, object valor)
        {
            if (valor == null)
                Preferences.Remove(chave);
            else
                Preferences.Set(chave, JsonConvert.SerializeObject(valor));
        }

        /// <summary>
        /// The styles and colours the pages look up by key, in their plainest form.
        /// </summary>
        private void CriarRecursos()
        {
            var aplicacao = configuracoes.aplicacao;
            var corPadrao = Color.FromHex(aplicacao.corPadrao);

            Resources = new ResourceDictionary
            {
                { "corPadrao", corPadrao },
                { "navigationBarIconColor", Color.FromHex(aplicacao.menu.navigationBarIconColor) },
                { "menuFundoCor", Color.FromHex(aplicacao.menu.fundoCor) },
                { "menuTextoCor", Color.FromHex(aplicacao.menu.textoCor) },
                { "menuRodapeTextoCor", Color.FromHex(aplicacao.menu.rodapeTextoCor) },
                { "fontFamily", "sans-serif" },
                { "btnPadrao", new Style(typeof(Button)) { Setters = {
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = corPadrao },
                    new Setter { Property = Button.TextColorProperty, Value = Color.White },
                    new Setter { Property = Button.CornerRadiusProperty, Value = 10 } } } },
                { "gridPageContent", new Style(typeof(Grid)) { Setters = {
                    new Setter { Property = Layout.PaddingProperty, Value = new Thickness(15, 10) } } } },
                { "gridModalContent", new Style(typeof(Grid)) { Setters = {
                    new Setter { Property = Layout.PaddingProperty, Value = new Thickness(15, 30, 15, 10) },
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.White } } } },
                { "listViewCellGrid", new Style(typeof(Grid)) { Setters = {
                    new Setter { Property = Layout.PaddingProperty, Value = new Thickness(10, 5) } } } },
                { "listViewCellLabel", new Style(typeof(Label)) { Setters = {
                    new Setter { Property = Label.TextColorProperty, Value = Color.Black } } } },
                { "listViewCellLabelNegrito", new Style(typeof(Label)) { Setters = {
                    new Setter { Property = Label.TextColorProperty, Value = Color.Black },
                    new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold } } } },
                { "ListItemTextStyle", new Style(typeof(Label)) { Setters = {
                    new Setter { Property = Label.TextColorProperty, Value = Color.Black } } } },
            };
        }
    }
}
