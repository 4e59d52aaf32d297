// Phone stand-in: plays the phone's display as text. It watches the pages shown (main page, navigation
// stacks, modal pages, the flyout, popups) and sends them Appearing and Disappearing as a device does,
// shows the alerts, action sheets and prompts that Forms sends through MessagingCenter, and draws the
// page on top: its title, toolbar items and the visible texts, fields, buttons and list rows in order.
// Commands (Comandos.cs) act on what is drawn here; the clock moves only with `wait`.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Celular
{
    public sealed partial class Tela
    {
        private readonly object trava = new object();
        private readonly List<string> acoes = new List<string>();
        private readonly List<string> avisos = new List<string>();
        private readonly List<object> dialogos = new List<object>();
        private readonly List<(DateTime quando, TimeSpan intervalo, Func<bool> acao)> temporizadores =
            new List<(DateTime, TimeSpan, Func<bool>)>();
        private readonly ConditionalWeakTable<ItemsView, Dictionary<object, View>> visoes =
            new ConditionalWeakTable<ItemsView, Dictionary<object, View>>();
        private List<Page> mostradas = new List<Page>();
        private readonly ConditionalWeakTable<NavigationPage, object> pilhas = new ConditionalWeakTable<NavigationPage, object>();

        internal Tela()
        {
            Relogio = DateTime.Now;
        }

        /// <summary>Receives a push notification (title, body, click action or null) delivered with the `push` command.</summary>
        public Action<string, string, string> AoReceberPush { get; set; }

        /// <summary>Every one-line device action so far (browser, dialer, e-mail, clipboard...).</summary>
        public IReadOnlyList<string> Acoes
        {
            get { lock (trava) return acoes.ToList(); }
        }

        /// <summary>The stand-in clock: Device.StartTimer runs on it, and only `wait` moves it.</summary>
        public DateTime Relogio { get; private set; }

        internal bool AguardaUsuario
        {
            get { lock (trava) return dialogos.Count > 0; }
        }

        internal void Ligar()
        {
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (pagina, argumentos) => Abrir(argumentos));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (pagina, argumentos) => Abrir(argumentos));
            MessagingCenter.Subscribe<Page, PromptArguments>(this, Page.PromptSignalName, (pagina, argumentos) => Abrir(argumentos));
        }

        internal void Desligar()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
            MessagingCenter.Unsubscribe<Page, PromptArguments>(this, Page.PromptSignalName);
            for (int i = PopupNavigation.Instance.PopupStack.Count; i > 0; i--)
                PopupNavigation.Instance.PopAsync(false);
        }

        internal void Acao(string linha)
        {
            lock (trava)
            {
                acoes.Add(linha);
                avisos.Add(linha);
            }
        }

        internal void Aviso(string linha)
        {
            lock (trava)
                avisos.Add("! " + linha);
        }

        internal void Falha(Exception erro)
        {
            while ((erro is TargetInvocationException || erro is AggregateException) && erro.InnerException != null)
                erro = erro.InnerException;
            Aviso($"erro no app: {erro.GetType().FullName}: {erro.Message}");
        }

        internal void Agendar(TimeSpan intervalo, Func<bool> acao)
        {
            if (intervalo < TimeSpan.FromMilliseconds(1))
                intervalo = TimeSpan.FromMilliseconds(1);
            lock (trava)
                temporizadores.Add((Relogio + intervalo, intervalo, acao));
        }

        private void Abrir(object dialogo)
        {
            // Dialogs are kept in a list and never opened natively; only the last one is drawn.
            lock (trava)
                dialogos.Add(dialogo);
        }

        // After each piece of work on the main thread: the pages now shown get IsPlatformEnabled and
        // Appearing, those no longer shown get Disappearing.
        internal void Observar()
        {
            var agora = PaginasAtivas();
            foreach (var pagina in mostradas.Where(p => !agora.Contains(p)).ToList())
                Seguro(pagina.SendDisappearing);
            foreach (var pagina in agora)
            {
                pagina.IsPlatformEnabled = true;
                if (pagina is NavigationPage pilha && !pilhas.TryGetValue(pilha, out _))
                {
                    pilhas.Add(pilha, null);
                    ((INavigationPageController)pilha).PopRequested += Retirar;
                }
                if (!mostradas.Contains(pagina))
                    Seguro(pagina.SendAppearing);
            }
            mostradas = agora;
            if (!PaginasAtivas().SequenceEqual(agora))
                Telefone.Linha.Post(_ => { }, null);
        }

        // As a device's renderer does, a pop ends after its own turn (here: the main thread's next one),
        // so what the app does right after a pop it does not await still finds the page in the stack.
        private static void Retirar(object pilha, NavigationRequestedEventArgs e)
        {
            var fim = new TaskCompletionSource<bool>();
            Telefone.Linha.Post(_ => fim.SetResult(true), null);
            e.Task = fim.Task;
        }

        private void Seguro(Action acao)
        {
            try { acao(); }
            catch (Exception e) { Falha(e); }
        }

        private static List<Page> PaginasAtivas()
        {
            var paginas = new List<Page>();
            var raiz = Raiz();
            while (raiz != null)
            {
                paginas.Add(raiz);
                if (raiz is FlyoutPage flyout)
                {
                    if (flyout.Flyout != null)
                        paginas.Add(flyout.Flyout);
                    raiz = flyout.Detail;
                }
                else
                    raiz = (raiz as IPageContainer<Page>)?.CurrentPage;
            }
            paginas.AddRange(PopupNavigation.Instance.PopupStack);
            return paginas;
        }

        // The top modal page, else the main page.
        private static Page Raiz()
        {
            var principal = Application.Current?.MainPage;
            var modais = principal?.Navigation.ModalStack;
            return modais != null && modais.Count > 0 ? modais[modais.Count - 1] : principal;
        }

        /// <summary>The screen text now.</summary>
        public string Mostrar()
        {
            var desenho = Telefone.NoMainThread(Desenhar);
            var texto = new StringBuilder();
            lock (trava)
            {
                foreach (var aviso in avisos)
                    texto.AppendLine(aviso);
                avisos.Clear();
            }
            foreach (var linha in desenho.Linhas)
                texto.AppendLine(linha);
            return texto.ToString();
        }

        // Draws the page on top (popup, else modal, else the flyout when open, else the page on top of
        // the navigation stack) and collects what the commands can act on.
        private Desenho Desenhar()
        {
            var desenho = new Desenho();
            var popups = PopupNavigation.Instance.PopupStack;
            Page pagina = popups.Count > 0 ? popups[popups.Count - 1] : Raiz();
            if (pagina == null)
            {
                desenho.Linhas.Add("== (nenhuma página) ==");
                return DesenharDialogo(desenho);
            }
            string tipo = popups.Count > 0 ? "popup " : pagina != Application.Current?.MainPage ? "modal " : "";
            var cadeia = new List<Page> { pagina };
            while (true)
            {
                if (pagina is FlyoutPage flyout)
                {
                    if (flyout.IsPresented)
                        tipo = "menu ";
                    // With the flyout open only the flyout page is drawn, though on a phone the
                    // detail stays partly visible beside it.
                    pagina = flyout.IsPresented ? flyout.Flyout : flyout.Detail;
                }
                else
                    pagina = (pagina as IPageContainer<Page>)?.CurrentPage;
                if (pagina == null)
                    break;
                cadeia.Add(pagina);
            }
            // The platform gives each page shown the whole screen (Forms leaves a flyout's detail at zero).
            foreach (var mostrada in cadeia)
                Seguro(() => mostrada.Layout(new Rectangle(Point.Zero, Device.Info.ScaledScreenSize)));
            pagina = cadeia[cadeia.Count - 1];
            string titulo = cadeia.Select(p => p.Title).LastOrDefault(t => !string.IsNullOrEmpty(t)) ?? "";
            desenho.Linhas.Add($"== {tipo}{pagina.GetType().Name}{(titulo.Length > 0 ? ": " + titulo : "")} ==");
            var barra = new StringBuilder();
            foreach (var item in cadeia.SelectMany(p => p.ToolbarItems))
            {
                // An item with only an icon is shown and found by the icon's name.
                barra.Append($"[ {(string.IsNullOrEmpty(item.Text) ? $"<{NomeImagem(item.IconImageSource)}>" : item.Text)} ] ");
                var menu = item;
                desenho.Alvos.Add(new Alvo(Alvo.Toque, menu, menu.IsEnabled, () => ((IMenuItemController)menu).Activate(), menu.Text, menu.IconImageSource == null ? null : NomeImagem(menu.IconImageSource)));
            }
            if (barra.Length > 0)
                desenho.Linhas.Add("barra: " + barra.ToString().TrimEnd());
            if (NavigationPage.GetTitleView(pagina) is View tituloView)
                Visitar(tituloView, desenho);
            Visitar(pagina, desenho);
            return DesenharDialogo(desenho);
        }

        private Desenho DesenharDialogo(Desenho desenho)
        {
            object dialogo;
            lock (trava)
                dialogo = dialogos.LastOrDefault();
            switch (dialogo)
            {
                case AlertArguments alerta:
                    desenho.Linhas.Add($"-- alerta: {alerta.Title} --");
                    AdicionarTexto(desenho, alerta.Message);
                    desenho.Linhas.Add(Botoes(alerta.Accept, alerta.Cancel));
                    break;
                case ActionSheetArguments folha:
                    desenho.Linhas.Add($"-- opções: {folha.Title} --");
                    desenho.Linhas.Add(Botoes(new[] { folha.Destruction }.Concat(folha.Buttons ?? new string[0]).Concat(new[] { folha.Cancel }).ToArray()));
                    break;
                case PromptArguments pergunta:
                    desenho.Linhas.Add($"-- pergunta: {pergunta.Title} --");
                    AdicionarTexto(desenho, pergunta.Message);
                    desenho.Linhas.Add($"{{{pergunta.Placeholder}}} {pergunta.InitialValue}");
                    desenho.Linhas.Add(Botoes(pergunta.Accept, pergunta.Cancel));
                    break;
            }
            return desenho;
        }

        private static void AdicionarTexto(Desenho desenho, string texto)
        {
            if (!string.IsNullOrWhiteSpace(texto))
                desenho.Linhas.Add(Limpo(texto));
        }

        private static string Botoes(params string[] botoes) =>
            string.Join(" ", botoes.Where(b => !string.IsNullOrEmpty(b)).Select(b => $"[ {b} ]"));

        private void Visitar(Element elemento, Desenho desenho)
        {
            if (elemento is VisualElement visual)
            {
                if (!visual.IsVisible)
                    return;
                visual.IsPlatformEnabled = true;
            }
            int primeira = desenho.Linhas.Count;
            switch (elemento)
            {
                case Label rotulo:
                    var texto = Texto(rotulo);
                    if (texto.Length > 0)
                    {
                        desenho.Linhas.Add(texto);
                        desenho.Rotulo = texto;
                    }
                    break;
                case InputView campo:
                    string nome = NomeXaml(campo);
                    // A password shows four stars whatever its length, where a device shows one
                    // dot per character.
                    string valor = string.IsNullOrEmpty(campo.Text) ? "_" : campo is Entry senha && senha.IsPassword ? "****" : Limpo(campo.Text);
                    // A field with no name, placeholder or label before it goes by its type (e.g. SearchBar).
                    string nomeCampo = nome ?? campo.Placeholder ?? desenho.Rotulo;
                    if (string.IsNullOrEmpty(nomeCampo))
                        nomeCampo = campo.GetType().Name;
                    desenho.Linhas.Add($"{{{nomeCampo}}} {valor}");
                    desenho.Alvos.Add(new Alvo(Alvo.Campo, campo, campo.IsEnabled && !campo.IsReadOnly, null, nome, campo.Placeholder, desenho.Rotulo, nomeCampo));
                    break;
                case DatePicker data:
                    desenho.Linhas.Add($"{{{NomeXaml(data) ?? desenho.Rotulo}}} {data.Date.ToString(data.Format)}");
                    desenho.Alvos.Add(new Alvo(Alvo.Campo, data, data.IsEnabled, null, NomeXaml(data), desenho.Rotulo));
                    break;
                case Picker picker:
                    desenho.Linhas.Add($"{{{picker.Title ?? NomeXaml(picker) ?? desenho.Rotulo}}} v {(picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "_")}");
                    desenho.Alvos.Add(new Alvo(Alvo.Lista, picker, picker.IsEnabled, null));
                    break;
                case Button botao:
                    desenho.Linhas.Add($"[ {Limpo(botao.Text)} ]");
                    desenho.Alvos.Add(new Alvo(Alvo.Toque, botao, botao.IsEnabled, ((IButtonController)botao).SendClicked, botao.Text));
                    break;
                case ImageButton botaoImagem:
                    desenho.Linhas.Add($"[ <{NomeImagem(botaoImagem.Source)}> ]");
                    desenho.Alvos.Add(new Alvo(Alvo.Toque, botaoImagem, botaoImagem.IsEnabled, ((IButtonController)botaoImagem).SendClicked, NomeImagem(botaoImagem.Source)));
                    break;
                case Switch chave:
                    // A Switch is drawn but gets no target, so no command can toggle it, while a
                    // tap flips it on a device.
                    desenho.Linhas.Add(chave.IsToggled ? "[x]" : "[ ]");
                    break;
                case CheckBox caixa:
                    desenho.Linhas.Add(caixa.IsChecked ? "[x]" : "[ ]");
                    // A tap toggles it; it is found by the texts of the labels beside it.
                    desenho.Alvos.Add(new Alvo(Alvo.Toque, caixa, caixa.IsEnabled,
                        () => ((IElementController)caixa).SetValueFromRenderer(CheckBox.IsCheckedProperty, !caixa.IsChecked),
                        caixa.Parent == null ? new string[0] : Visiveis(caixa.Parent).OfType<Label>().Select(Texto).ToArray()));
                    break;
                // An image with no tap gesture is left out of the drawing altogether.
                case Image imagem when TemToque(imagem):
                    desenho.Linhas.Add($"<{NomeImagem(imagem.Source)}> {imagem.AutomationId}".Trim());
                    break;
                case WebView web:
                    // A web view with no Source but a Uri (the head's PDF view) shows the document its renderer loads.
                    var fonte = web.Source is UrlWebViewSource url ? url.Url
                        : (web.Source as HtmlWebViewSource)?.Html?.Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.Length > 0)
                        ?? web.GetType().GetProperty("Uri", typeof(string))?.GetValue(web) as string;
                    desenho.Linhas.Add("[web] " + fonte);
                    break;
                case ListView lista:
                    VisitarLista(lista, desenho);
                    return;
                case ItemsView itens:
                    VisitarItens(itens, desenho);
                    return;
                case View outro when !(outro is Layout):
                    // A control that only a device renderer would draw: its Text, and a Checked state.
                    var propriedadeTexto = outro.GetType().GetProperty("Text", typeof(string));
                    var marcado = outro.GetType().GetProperty("Checked", typeof(bool)) ?? outro.GetType().GetProperty("IsChecked", typeof(bool));
                    if (propriedadeTexto == null)
                        break;
                    var textoOutro = Limpo((string)propriedadeTexto.GetValue(outro));
                    if (marcado == null)
                        desenho.Linhas.Add(textoOutro);
                    else
                    {
                        desenho.Linhas.Add(((bool)marcado.GetValue(outro) ? "(x) " : "( ) ") + textoOutro);
                        desenho.Alvos.Add(new Alvo(Alvo.Toque, outro, outro.IsEnabled, () => marcado.SetValue(outro, true), textoOutro));
                    }
                    break;
            }
            foreach (var filho in ((IElementController)elemento).LogicalChildren.ToList())
                Visitar(filho, desenho);
            if (elemento is View vista && !(vista is Button) && !(vista is ImageButton) && TemToque(vista))
            {
                var nomes = NomesDoToque(vista);
                if (desenho.Linhas.Count == primeira)
                    desenho.Linhas.Add($"<{nomes.FirstOrDefault()}>");
                if (!desenho.Linhas[primeira].StartsWith("> "))
                    desenho.Linhas[primeira] = "> " + desenho.Linhas[primeira];
                desenho.Alvos.Add(new Alvo(Alvo.Toque, vista, vista.IsEnabled, () =>
                {
                    foreach (var toque in vista.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                        toque.SendTapped(vista);
                }, nomes.ToArray()));
            }
        }

        // ListView: header, rows (group headers first when grouped) through the cells Forms makes
        // from ItemTemplate, footer. A row is tapped as the platform does, through NotifyRowTapped.
        private void VisitarLista(ListView lista, Desenho desenho)
        {
            if (lista.IsPullToRefreshEnabled)
                desenho.Alvos.Add(new Alvo(Alvo.Puxar, lista, lista.IsEnabled, ((IListViewController)lista).SendRefreshing));
            if (lista.HeaderElement != null)
                Visitar(lista.HeaderElement, desenho);
            var celulas = (ITemplatedItemsList<Cell>)lista.TemplatedItems;
            if (lista.IsGroupingEnabled)
            {
                for (int g = 0; g < celulas.Count; g++)
                {
                    var grupo = celulas.GetGroup(g);
                    if (grupo.HeaderContent != null)
                        desenho.Linhas.Add("## " + DesenharLinha(grupo.HeaderContent, desenho, out _));
                    for (int i = 0; i < grupo.Count; i++)
                        VisitarLinha(lista, grupo[i], g, i, desenho);
                }
            }
            else
            {
                // Every row is drawn, including rows a device would show only after scrolling.
                for (int i = 0; i < celulas.Count; i++)
                    VisitarLinha(lista, celulas[i], -1, i, desenho);
            }
            if (lista.FooterElement != null)
                Visitar(lista.FooterElement, desenho);
        }

        private void VisitarLinha(ListView lista, Cell celula, int grupo, int indice, Desenho desenho)
        {
            desenho.Linhas.Add("- " + DesenharLinha(celula, desenho, out var textos));
            desenho.Alvos.Add(new Alvo(Alvo.Toque, celula, celula.IsEnabled, () =>
            {
                if (grupo < 0)
                    lista.NotifyRowTapped(indice, celula);
                else
                    lista.NotifyRowTapped(grupo, indice, celula);
            }, textos.ToArray()));
        }

        // One row: the texts of the cell (TextCell) or of its view (ViewCell), joined on one line.
        private string DesenharLinha(Cell celula, Desenho desenho, out List<string> textos)
        {
            var linhas = desenho.Linhas;
            desenho.Linhas = new List<string>();
            switch (celula)
            {
                case TextCell texto:
                    desenho.Linhas.Add(texto.Text);
                    desenho.Linhas.Add(texto.Detail);
                    break;
                case ViewCell vista when vista.View != null:
                    Visitar(vista.View, desenho);
                    break;
                case SwitchCell chave:
                    desenho.Linhas.Add((chave.On ? "[x] " : "[ ] ") + chave.Text);
                    break;
                case EntryCell entrada:
                    desenho.Linhas.Add($"{entrada.Label} {entrada.Text}");
                    break;
            }
            textos = celula is ViewCell comVista && comVista.View != null
                ? Visiveis(comVista.View).OfType<Label>().Select(Texto).ToList()
                : desenho.Linhas.ToList();
            var linha = string.Join(" | ", desenho.Linhas.Where(l => !string.IsNullOrWhiteSpace(l)));
            desenho.Linhas = linhas;
            return linha;
        }

        // CollectionView and other ItemsViews: each item drawn through ItemTemplate (or its
        // DataTemplateSelector) with the item as BindingContext; a tap selects the item.
        private void VisitarItens(ItemsView itens, Desenho desenho)
        {
            var antigas = visoes.GetValue(itens, _ => new Dictionary<object, View>());
            var atuais = new Dictionary<object, View>();
            foreach (var item in itens.ItemsSource?.Cast<object>() ?? Enumerable.Empty<object>())
            {
                // A repeated item, equal by Equals and hash code as the dictionary compares, is
                // drawn once, where a device's CollectionView shows each entry.
                if (item == null || atuais.ContainsKey(item))
                    continue;
                if (!antigas.TryGetValue(item, out var vista))
                {
                    var modelo = itens.ItemTemplate is DataTemplateSelector seletor ? seletor.SelectTemplate(item, itens) : itens.ItemTemplate;
                    vista = modelo?.CreateContent() as View ?? new Label { Text = item.ToString() };
                    vista.BindingContext = item;
                    itens.AddLogicalChild(vista);
                }
                atuais[item] = vista;
                var linhas = desenho.Linhas;
                desenho.Linhas = new List<string>();
                Visitar(vista, desenho);
                var linha = string.Join(" | ", desenho.Linhas);
                desenho.Linhas = linhas;
                desenho.Linhas.Add("- " + linha);
                if (itens is SelectableItemsView selecionavel && selecionavel.SelectionMode != SelectionMode.None)
                {
                    var escolhido = item;
                    desenho.Alvos.Add(new Alvo(Alvo.Toque, vista, itens.IsEnabled, () =>
                    {
                        if (selecionavel.SelectionMode == SelectionMode.Multiple)
                            selecionavel.SelectedItems.Add(escolhido);
                        else
                            selecionavel.SelectedItem = escolhido;
                    }, Visiveis(vista).OfType<Label>().Select(Texto).ToArray()));
                }
            }
            foreach (var velha in antigas.Where(par => !atuais.ContainsKey(par.Key)))
                itens.RemoveLogicalChild(velha.Value);
            visoes.AddOrUpdate(itens, atuais);
        }

        private static bool TemToque(View vista) => vista.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

        // A tappable view is found by its own text or image, else by its first label, field or image,
        // or by its AutomationId.
        private static List<string> NomesDoToque(View vista)
        {
            var nomes = new List<string>();
            var descendentes = Visiveis(vista).ToList();
            if (descendentes.OfType<Label>().Select(Texto).FirstOrDefault(t => t.Length > 0) is string texto)
                nomes.Add(texto);
            if (descendentes.OfType<InputView>().FirstOrDefault() is InputView campo)
                nomes.AddRange(new[] { NomeXaml(campo), campo.Placeholder, campo.Text });
            if (descendentes.OfType<Image>().FirstOrDefault() is Image imagem)
                nomes.Add(NomeImagem(imagem.Source));
            nomes.Add(vista.AutomationId);
            return nomes.Where(n => !string.IsNullOrEmpty(n)).ToList();
        }

        private static IEnumerable<Element> Visiveis(Element elemento)
        {
            if (elemento is VisualElement visual && !visual.IsVisible)
                yield break;
            yield return elemento;
            foreach (var filho in ((IElementController)elemento).LogicalChildren.ToList())
                foreach (var descendente in Visiveis(filho))
                    yield return descendente;
        }

        private static string Texto(Label rotulo) => Limpo(rotulo.FormattedText?.ToString() ?? rotulo.Text);

        private static string Limpo(string texto) => Regex.Replace(texto ?? "", @"\s+", " ").Trim();

        private static string NomeImagem(ImageSource fonte)
        {
            switch (fonte)
            {
                case FileImageSource arquivo: return arquivo.File;
                case UriImageSource endereco: return endereco.Uri?.Segments.LastOrDefault();
                default: return "imagem";
            }
        }

        // The x:Name of an element, from the name scope of its page (or template) that holds it.
        private static readonly FieldInfo NomesDoEscopo = typeof(NameScope).GetField("_values", BindingFlags.Instance | BindingFlags.NonPublic);

        private static string NomeXaml(Element elemento)
        {
            for (Element e = elemento; e != null; e = e.Parent)
            {
                if (NameScope.GetNameScope(e) is NameScope escopo
                    && NomesDoEscopo?.GetValue(escopo) is IDictionary nomes && nomes.Contains(elemento))
                    return (string)nomes[elemento];
            }
            return null;
        }

        private sealed class Desenho
        {
            public List<string> Linhas = new List<string>();
            public readonly List<Alvo> Alvos = new List<Alvo>();
            public string Rotulo;
        }

        private sealed class Alvo
        {
            public const string Toque = "toque", Campo = "campo", Lista = "lista", Puxar = "puxar";

            public Alvo(string tipo, object elemento, bool habilitado, Action tocar, params string[] nomes)
            {
                Tipo = tipo;
                Elemento = elemento;
                Habilitado = habilitado;
                Tocar = tocar;
                Nomes = nomes.Where(n => !string.IsNullOrWhiteSpace(n)).Select(Limpo).ToArray();
            }

            public string Tipo { get; }

            public object Elemento { get; }

            public bool Habilitado { get; }

            public Action Tocar { get; }

            public string[] Nomes { get; }
        }
    }
}
