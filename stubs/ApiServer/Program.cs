// Replacement of the app's web API: starts the server on --urls (default http://127.0.0.1:5080).
using ApiServer;

var url = new ConfigurationBuilder().AddCommandLine(args).Build()["urls"] ?? "http://127.0.0.1:5080";
var servidor = Servidor.Iniciar(url);
Console.WriteLine($"ApiServer ouvindo em {servidor.Url} (Ctrl+C encerra)");
servidor.AguardarFim();
