// Phone stand-in: plays the user's finger on the phone. Each command line acts on what the screen
// (Tela.cs) draws, on the main thread, the way the platform would: a tap clicks, taps a gesture or a
// list row; typing focuses a field, sets its text, completes and leaves it; back is the hardware key;
// pull drags a list down to refresh it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Celular
{
    public sealed partial class Tela
    {
        /// <summary>Runs one command line (e.g. "tap Acessar") and returns the screen text after it.</summary>
        public string Executar(string comando)
        {
            comando = (comando ?? "").Trim();
            int espaco = comando.IndexOf(' ');
            string verbo = (espaco < 0 ? comando : comando.Substring(0, espaco)).ToLowerInvariant();
            string resto = espaco < 0 ? "" : comando.Substring(espaco + 1).Trim();
            try
            {
                if (AguardaUsuario && (verbo == "tap" || verbo == "type" || verbo == "pick" || verbo == "back" || verbo == "pull" || verbo == "menu"))
                    verbo = "responda";
                switch (verbo)
                {
                    case "responda":
                        Aviso("um alerta espera resposta: use answer <botão>");
                        break;
                    case "tap": Telefone.NoMainThread(() => Tocar(resto)); break;
                    case "type": Telefone.NoMainThread(() => Digitar(resto)); break;
                    case "pick": Telefone.NoMainThread(() => Escolher(resto)); break;
                    case "answer": Telefone.NoMainThread(() => Responder(resto)); break;
                    case "back": Telefone.NoMainThread(Voltar); break;
                    case "pull": Telefone.NoMainThread(Puxar); break;
                    case "menu": Telefone.NoMainThread(AbrirMenu); break;
                    case "push": ReceberPush(resto); break;
                    case "wait": Esperar(resto); break;
                    case "show":
                    case "quit":
                    case "":
                        break;
                    default:
                        Aviso("comando desconhecido: " + comando + " (tap, type, pick, answer, back, pull, menu, push, wait, show, quit)");
                        break;
                }
            }
            catch (Exception e)
            {
                Falha(e);
            }
            return Mostrar();
        }

        /// <summary>The interactive loop: prints the screen, then runs each command line until quit or the end.</summary>
        public void Rodar(TextReader entrada, TextWriter saida)
        {
            saida.Write(Mostrar());
            saida.Flush();
            string linha;
            while ((linha = entrada.ReadLine()) != null)
            {
                linha = linha.Trim();
                if (linha.Length == 0 || linha.StartsWith("#"))
                    continue;
                saida.WriteLine("> " + linha);
                if (linha.Equals("quit", StringComparison.OrdinalIgnoreCase))
                    break;
                saida.Write(Executar(linha));
                saida.Flush();
            }
            saida.Flush();
        }

        private void Tocar(string texto)
        {
            var alvo = Achar(Desenhar().Alvos.Where(a => a.Tipo == Alvo.Toque), texto);
            // A target that is found but disabled only gives a warning here; on a real phone a
            // touch on a disabled control does nothing and shows no message.
            if (alvo == null)
                Aviso("nada para tocar com: " + texto);
            else if (!alvo.Habilitado)
                Aviso("desabilitado: " + texto);
            else
                alvo.Tocar();
        }

        // "type <field> <value>": the field is the longest name, placeholder or label before it that
        // starts the line; else the first word, found as a part of one of those.
        private void Digitar(string resto)
        {
            var campos = Desenhar().Alvos.Where(a => a.Tipo == Alvo.Campo).ToList();
            Alvo alvo = null;
            string valor = null;
            int maior = -1;
            foreach (var campo in campos)
            {
                foreach (var nome in campo.Nomes)
                {
                    bool comeca = resto.Equals(nome, StringComparison.OrdinalIgnoreCase)
                        || resto.StartsWith(nome + " ", StringComparison.OrdinalIgnoreCase);
                    if (comeca && nome.Length > maior)
                    {
                        alvo = campo;
                        maior = nome.Length;
                        valor = resto.Substring(nome.Length).Trim();
                    }
                }
            }
            if (alvo == null)
            {
                int espaco = resto.IndexOf(' ');
                string nome = espaco < 0 ? resto : resto.Substring(0, espaco);
                alvo = Achar(campos, nome);
                valor = espaco < 0 ? "" : resto.Substring(espaco + 1).Trim();
            }
            if (alvo == null)
                Aviso("campo não encontrado: " + resto);
            else if (!alvo.Habilitado)
                Aviso("campo não editável: " + resto);
            else if (alvo.Elemento is DatePicker data)
            {
                // The date is parsed from the typed text in Brazilian format and set directly; a
                // real DatePicker on the phone opens a calendar dialog for the user to pick from,
                // and never takes typed text.
                if (DateTime.TryParse(valor, new CultureInfo("pt-BR"), DateTimeStyles.None, out var dia))
                    Focar(data, () => ((IElementController)data).SetValueFromRenderer(DatePicker.DateProperty, dia.Date));
                else
                    Aviso("data inválida: " + valor);
            }
            else
            {
                var entrada = (InputView)alvo.Elemento;
                if (entrada.MaxLength >= 0 && valor.Length > entrada.MaxLength)
                    valor = valor.Substring(0, entrada.MaxLength);
                Focar(entrada, () =>
                {
                    ((IElementController)entrada).SetValueFromRenderer(InputView.TextProperty, valor);
                    switch (entrada)
                    {
                        case Entry campo: campo.SendCompleted(); break;
                        case Editor editor: editor.SendCompleted(); break;
                        case SearchBar busca: busca.OnSearchButtonPressed(); break;
                    }
                });
            }
        }

        // Focused, the change, then Unfocused, as the platform raises them around the user's input.
        private static void Focar(VisualElement elemento, Action mudanca)
        {
            var controle = (IElementController)elemento;
            controle.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
            try { mudanca(); }
            finally { controle.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false); }
        }

        // "pull": pulls the list on screen down, as a finger does to refresh it.
        private void Puxar()
        {
            var alvo = Desenhar().Alvos.FirstOrDefault(a => a.Tipo == Alvo.Puxar && a.Habilitado);
            if (alvo == null)
                Aviso("nenhuma lista para atualizar");
            else
                alvo.Tocar();
        }

        private void Escolher(string texto)
        {
            var pickers = Desenhar().Alvos.Where(a => a.Tipo == Alvo.Lista && a.Habilitado).Select(a => (Picker)a.Elemento).ToList();
            var opcoes = pickers.SelectMany(p => p.Items.Select((item, indice) => (picker: p, item, indice))).ToList();
            var opcao = Achar(opcoes, o => new[] { o.item }, texto);
            // The chosen option's index is set directly, with no list dialog; a real Picker on the
            // phone first opens a dialog listing its items and only sets the index once the user
            // taps one.
            if (opcao.picker == null)
                Aviso("nenhuma opção: " + texto);
            else
                Focar(opcao.picker, () => ((IElementController)opcao.picker).SetValueFromRenderer(Picker.SelectedIndexProperty, opcao.indice));
        }

        private void Responder(string resposta)
        {
            object dialogo;
            lock (trava)
                dialogo = dialogos.LastOrDefault();
            switch (dialogo)
            {
                case AlertArguments alerta:
                    string botao = Achar(new[] { alerta.Accept, alerta.Cancel }.Where(b => b != null), b => new[] { b }, resposta);
                    if (botao == null)
                        Aviso("o alerta não tem o botão: " + resposta);
                    else
                    {
                        Fechar(alerta);
                        alerta.SetResult(alerta.Accept != null && botao == alerta.Accept);
                    }
                    break;
                case ActionSheetArguments folha:
                    var botoes = new[] { folha.Destruction, folha.Cancel }.Concat(folha.Buttons ?? new string[0]).Where(b => b != null);
                    string escolha = Achar(botoes, b => new[] { b }, resposta);
                    if (escolha == null)
                        Aviso("as opções não têm: " + resposta);
                    else
                    {
                        Fechar(folha);
                        folha.SetResult(escolha);
                    }
                    break;
                case PromptArguments pergunta:
                    Fechar(pergunta);
                    pergunta.SetResult(string.Equals(resposta, pergunta.Cancel, StringComparison.OrdinalIgnoreCase) ? null : resposta);
                    break;
                default:
                    Aviso("nenhum alerta esperando resposta");
                    break;
            }
        }

        private void Fechar(object dialogo)
        {
            lock (trava)
                dialogos.Remove(dialogo);
        }

        // The hardware back key: the popup on top first (closed unless its own OnBackButtonPressed keeps
        // it), else the top modal page or the main page handles it as Forms does on Android.
        private void Voltar()
        {
            var popups = PopupNavigation.Instance.PopupStack;
            if (popups.Count > 0)
            {
                var topo = popups[popups.Count - 1];
                var propria = topo.GetType().GetMethod("OnBackButtonPressed", BindingFlags.Instance | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (propria.DeclaringType == typeof(Page) || !topo.SendBackButtonPressed())
                    PopupNavigation.Instance.PopAsync(true);
                return;
            }
            var raiz = Raiz();
            if (raiz == null || !raiz.SendBackButtonPressed())
                Aviso("nada para voltar: o Android fecharia o aplicativo");
        }

        private void AbrirMenu()
        {
            for (var pagina = Raiz(); pagina != null; pagina = (pagina as IPageContainer<Page>)?.CurrentPage)
            {
                if (pagina is FlyoutPage flyout)
                {
                    flyout.IsPresented = true;
                    return;
                }
            }
            Aviso("esta tela não tem menu");
        }

        // "push <title>|<body>[|<click action>]": what a push service delivers of a notification.
        private void ReceberPush(string resto)
        {
            var partes = resto.Split(new[] { '|' }, 3).Select(p => p.Trim()).ToArray();
            string corpo = partes.Length > 1 ? partes[1] : "";
            string acao = partes.Length > 2 && partes[2].Length > 0 ? partes[2] : null;
            var receptor = AoReceberPush;
            if (receptor == null)
                Aviso("nenhum receptor de push registrado (AoReceberPush)");
            else
                Telefone.NoMainThread(() => receptor(partes[0], corpo, acao));
        }

        // "wait <seconds>": moves the clock, running each timer that falls due on the main thread.
        private void Esperar(string segundos)
        {
            if (!double.TryParse(segundos, NumberStyles.Float, CultureInfo.InvariantCulture, out var s) || s < 0)
            {
                Aviso("tempo inválido: " + segundos);
                return;
            }
            // Time moves only when a wait command runs, by jumping this simulated clock straight
            // to each due timer in turn, so no time passes between other commands; on a real
            // phone, timers fire on their own as real time goes by.
            var fim = Relogio + TimeSpan.FromSeconds(s);
            while (true)
            {
                (DateTime quando, TimeSpan intervalo, Func<bool> acao) proximo;
                lock (trava)
                {
                    var vencidos = temporizadores.Where(t => t.quando <= fim).OrderBy(t => t.quando).ToList();
                    if (vencidos.Count == 0)
                        break;
                    proximo = vencidos[0];
                    temporizadores.Remove(proximo);
                    Relogio = proximo.quando;
                }
                bool continuar = false;
                try { Telefone.NoMainThread(() => continuar = proximo.acao()); }
                catch (Exception e) { Falha(e); }
                if (continuar)
                    lock (trava)
                        temporizadores.Add((proximo.quando + proximo.intervalo, proximo.intervalo, proximo.acao));
            }
            Relogio = fim;
        }

        // Exact match (trimmed, ignoring case) first, then a match on a part of the text.
        private static Alvo Achar(IEnumerable<Alvo> alvos, string texto) => Achar(alvos, a => a.Nomes, texto);

        private static T Achar<T>(IEnumerable<T> itens, Func<T, IEnumerable<string>> nomes, string texto)
        {
            texto = Limpo(texto);
            var lista = itens.ToList();
            foreach (var item in lista)
                if (nomes(item).Any(n => n != null && Limpo(n).Equals(texto, StringComparison.OrdinalIgnoreCase)))
                    return item;
            if (texto.Length == 0)
                return default;
            foreach (var item in lista)
                if (nomes(item).Any(n => n != null && n.IndexOf(texto, StringComparison.OrdinalIgnoreCase) >= 0))
                    return item;
            return default;
        }
    }
}
