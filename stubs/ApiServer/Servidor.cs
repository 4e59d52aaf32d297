// Replacement of the app's web API: loads dados.json and serves the routes in memory.
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;

namespace ApiServer
{
    public class Servidor
    {
        private readonly WebApplication app;

        /// <summary>The address actually bound, e.g. http://127.0.0.1:41234.</summary>
        public string Url { get; }

        /// <summary>The live in-memory data: what the server stored.</summary>
        public JsonObject Dados { get; }

        private Servidor(WebApplication app, JsonObject dados)
        {
            this.app = app;
            Dados = dados;
            Url = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
        }

        /// <summary>
        /// Loads a fresh copy of the data (default: dados.json next to this assembly), starts Kestrel
        /// on url and returns once it listens. Port 0 takes a free port.
        /// </summary>
        public static Servidor Iniciar(string url = "http://127.0.0.1:0", string arquivoDados = null)
        {
            arquivoDados ??= Path.Combine(Path.GetDirectoryName(typeof(Servidor).Assembly.Location), "dados.json");
            var dados = Api.Carregar(arquivoDados);
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.WebHost.UseUrls(url);
            var app = builder.Build();
            var api = new Api(app, dados);
            Rotas.Autenticacao.Mapear(api);
            Rotas.Beneficiario.Mapear(api);
            Rotas.Agenda.Mapear(api);
            Rotas.Rede.Mapear(api);
            Rotas.Financeiro.Mapear(api);
            Rotas.Chamados.Mapear(api);
            Rotas.Diversos.Mapear(api);
            app.StartAsync().GetAwaiter().GetResult();
            return new Servidor(app, dados);
        }

        public void Parar()
        {
            app.StopAsync().GetAwaiter().GetResult();
            app.DisposeAsync().AsTask().GetAwaiter().GetResult();
        }

        internal void AguardarFim() => app.WaitForShutdown();
    }
}
