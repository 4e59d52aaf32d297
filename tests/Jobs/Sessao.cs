using System;
using System.IO;
using System.Linq;
using ApiServer;
using Associado.DorvoVio.Droid;
using Celular;
using Xamarin.Essentials;
using Xunit;

namespace Associado.Tests.Jobs
{
    /// <summary>
    /// One run of the app as a user has it: the web API replacement on a free port, a phone with
    /// empty storage, and the app started through the start's own code path.
    /// </summary>
    public sealed class Sessao : IDisposable
    {
        private readonly string pasta = Path.Combine(Path.GetTempPath(), "associado-" + Guid.NewGuid().ToString("N"));

        public Servidor Servidor { get; }
        public Tela Tela { get; }

        public Sessao()
        {
            Aparelho.PastaDeDados = pasta;
            // A new process starts with no member signed in; an earlier test's app left its statics.
            IxvoZa.Planos.Associado.BaseApp.usuarioLogado = null;
            Servidor = Servidor.Iniciar();
            Environment.SetEnvironmentVariable("ASSOCIADO_API", Servidor.Url);
            Tela = MainActivity.Iniciar();
        }

        /// <summary>Runs the commands in order; returns the screen after the last one.</summary>
        public string Executar(params string[] comandos)
        {
            string tela = Tela.Mostrar();
            foreach (var comando in comandos)
            {
                tela = Tela.Executar(comando);
                Assert.DoesNotContain("\n! ", "\n" + tela);
            }
            return tela;
        }

        /// <summary>Logs in from the login page; a member with several plans picks one.</summary>
        public string Entrar(string cpf, string senha, string plano = null)
        {
            var tela = Executar($"type txtLogin {cpf}", $"type txtSenha {senha}", "tap Acessar");
            return plano == null ? tela : Executar($"answer {plano}");
        }

        public void Dispose()
        {
            Servidor.Parar();
            Environment.SetEnvironmentVariable("ASSOCIADO_API", null);
            try { Directory.Delete(pasta, true); } catch (IOException) { }
        }
    }
}
