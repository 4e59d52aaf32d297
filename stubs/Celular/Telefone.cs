// Phone stand-in: plays the phone itself for the start and the tests. Ligar brings the Forms platform
// up on the stand-in's main thread (what Forms.Init and the activity do on a device) and gives a fresh
// screen; NoMainThread runs code on the main thread and waits for what it started.
using System;
using Xamarin.Essentials;

namespace Celular
{
    public static class Telefone
    {
        private static readonly object trava = new object();
        private static Tela tela;

        internal static LinhaPrincipal Linha { get; private set; }

        /// <summary>The phone's screen (the one of the last Ligar).</summary>
        public static Tela Tela => tela;

        /// <summary>
        /// Brings the Forms platform up; called again (once per test) it gives a fresh screen: the
        /// alerts, popups, clock, timers and device actions of the previous one are dropped.
        /// </summary>
        public static void Ligar()
        {
            lock (trava)
            {
                if (Linha == null)
                {
                    Linha = new LinhaPrincipal
                    {
                        AguardaUsuario = () => tela?.AguardaUsuario == true,
                        AoFalhar = e => tela?.Falha(e),
                        AposCadaPasso = () => tela?.Observar(),
                    };
                    Aparelho.ContextoPrincipal = Linha;
                    Linha.Executar(Plataforma.Iniciar);
                }
                Aparelho.AoMostrar = linha => tela?.Acao(linha);
                var nova = new Tela();
                Linha.Esquecer();
                Linha.Executar(() =>
                {
                    tela?.Desligar();
                    tela = nova;
                    nova.Ligar();
                });
            }
        }

        /// <summary>Runs the action on the main thread and waits until it and what it started are done.</summary>
        public static void NoMainThread(Action acao) => Linha.Executar(acao);

        public static T NoMainThread<T>(Func<T> funcao)
        {
            T resultado = default;
            Linha.Executar(() => resultado = funcao());
            return resultado;
        }
    }
}
