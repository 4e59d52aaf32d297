// The start: what the Android head's MainActivity does on a device, played on the phone stand-in.
using System;
using Celular;
using IxvoZa.Associado.ViewModels;
using IxvoZa.Core;
using IxvoZa.Core.Configuracao;
using IxvoZa.Planos.Associado;
using Xamarin.Forms;

namespace Associado.DorvoVio.Droid
{
    public static class MainActivity
    {
        /// <summary>
        /// Brings the platform up, registers the head's own services, loads the app with the API
        /// address setting (environment variable ASSOCIADO_API) applied and starts it.
        /// </summary>
        public static Tela Iniciar()
        {
            Telefone.Ligar();

            Telefone.NoMainThread(() =>
            {
                DependencyService.Register<IDispositivo, Dispositivo>();
                DependencyService.Register<IAplicacao, Aplicacao>();
                DependencyService.Register<ILocalFileProvider, ProvedorArquivoLocal>();
                DependencyService.Register<IClickActionValue, ClickActionValue>();

                var app = new App();
                AplicarEnderecoApi(BaseApp.configuracoes, Environment.GetEnvironmentVariable("ASSOCIADO_API"));

                // The push service hands each notification to the app as its code expects, its click
                // action kept where the app reads it.
                Telefone.Tela.AoReceberPush = (titulo, corpo, acao) =>
                {
                    DependencyService.Get<IClickActionValue>().Set(acao);
                    new NotificacaoViewModel().Noticacao(corpo, titulo);
                };

                // What the platform does once the activity starts.
                app.SendStart();
            });

            return Telefone.Tela;
        }

        /// <summary>
        /// Points the app's web addresses at another server: scheme and host replaced, paths kept.
        /// </summary>
        public static void AplicarEnderecoApi(Configuracoes configuracoes, string endereco)
        {
            if (string.IsNullOrEmpty(endereco))
                return;

            var servidor = new Uri(endereco).GetLeftPart(UriPartial.Authority);
            string trocar(string url) => url == null ? null : servidor + new Uri(url).AbsolutePath.TrimEnd('/');

            configuracoes.webApi = trocar(configuracoes.webApi);
            configuracoes.webApiV2 = trocar(configuracoes.webApiV2);
            configuracoes.webApiPlano = trocar(configuracoes.webApiPlano);
            configuracoes.webApp = trocar(configuracoes.webApp);
        }

        public static void Main()
        {
            Iniciar().Rodar(Console.In, Console.Out);
        }
    }
}
