/*
 * Tests part of the IxvoZa core against expected results. The HTTP tests start a one-request
 * server on the loopback address, send through HttpRequisicao and check both what the server
 * received and what the caller got back, including the HttpException raised for a failed status.
 * The remaining tests check that Criptografia output is Base64 and decrypts to the input, that
 * Utils.IsCpf checks CPF check digits, and that Utils.VerificaBandeiraCartao names the card brand.
 */
using IxvoZa.Core;
using IxvoZa.Core.Http;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace Associado.Tests.Core
{
    public class CoreTests
    {
        // What one request brought to the server.
        private record Pedido(string Metodo, string Caminho, string TipoConteudo, string Corpo);

        // Answers a single request on a free 127.0.0.1 port with the given status and body.
        private static (string endereco, Task<Pedido> pedido) Servidor(int status, string resposta)
        {
            // Binding to port 0 makes the operating system choose a free port; the listener is
            // stopped so HttpListener can take that port.
            var livre = new TcpListener(IPAddress.Loopback, 0);
            livre.Start();
            int porta = ((IPEndPoint)livre.LocalEndpoint).Port;
            livre.Stop();
            var endereco = $"http://127.0.0.1:{porta}";
            var ouvinte = new HttpListener();
            ouvinte.Prefixes.Add(endereco + "/");
            ouvinte.Start();
            // The task ends with the request only after the answer has been written, and finally
            // closes the listener even if reading fails, so a second request is never served.
            return (endereco, Task.Run(async () =>
            {
                try
                {
                    var contexto = await ouvinte.GetContextAsync();
                    string corpo;
                    // The body is read as UTF-8 whatever the request's content type says.
                    using (var leitor = new StreamReader(contexto.Request.InputStream, Encoding.UTF8))
                        corpo = await leitor.ReadToEndAsync();
                    var pedido = new Pedido(contexto.Request.HttpMethod, contexto.Request.Url.PathAndQuery, contexto.Request.ContentType, corpo);
                    var bytes = Encoding.UTF8.GetBytes(resposta);
                    contexto.Response.StatusCode = status;
                    await contexto.Response.OutputStream.WriteAsync(bytes, 0, bytes.Length);
                    contexto.Response.Close();
                    return pedido;
                }
                finally
                {
                    ouvinte.Close();
                }
            }));
        }

        [Fact]
        public async Task PostJsonChegaComoEnviado()
        {
            var (endereco, pedido) = Servidor(200, "{\"isTrue\":true}");

            // The base address already has a path, and the expected /v2/api/contatos?token=abc
            // shows the request path and its query being appended to it.
            var retorno = await new HttpRequisicao(endereco + "/v2/api").post("/contatos?token=abc", "application/json",
                new { Telefone = "(11) 98765-4321", tteSequencial = 8, Ativo = true });

            var recebido = await pedido;
            Assert.Equal("POST", recebido.Metodo);
            Assert.Equal("/v2/api/contatos?token=abc", recebido.Caminho);
            // StartsWith, because a charset parameter may follow the media type.
            Assert.StartsWith("application/json", recebido.TipoConteudo);
            // Compared as parsed JSON, so property order and spacing do not matter, while names
            // must keep their case (Telefone, tteSequencial).
            Assert.Equal(JObject.Parse("{\"Telefone\":\"(11) 98765-4321\",\"tteSequencial\":8,\"Ativo\":true}"), JObject.Parse(recebido.Corpo), JToken.EqualityComparer);
            Assert.Equal(HttpStatusCode.OK, retorno.status);
            Assert.Equal("{\"isTrue\":true}", retorno.conteudo);
        }

        /// <summary>
        /// A JSON body yields its mensagem field as the exception message; a plain-text body
        /// becomes the message unchanged.
        /// </summary>
        [Theory]
        [InlineData(400, "{\"fonte\":\"x\",\"mensagem\":\"texto\"}", "texto")]
        [InlineData(500, "Falha no servidor", "Falha no servidor")]
        public async Task RespostaDeFalhaViraHttpExceptionComAMensagem(int status, string corpo, string mensagem)
        {
            var (endereco, pedido) = Servidor(status, corpo);

            var erro = await Assert.ThrowsAsync<HttpException>(() => new HttpRequisicao(endereco).post("/login"));

            // Awaiting the server task makes sure the listener has answered and closed before the
            // next test.
            await pedido;
            Assert.Equal((HttpStatusCode)status, erro.StatusCode);
            Assert.Equal(mensagem, erro.Message);
        }

        [Fact]
        public void CriptografiaDevolveOTextoCifrado()
        {
            // The input mixes the Base64 symbols +, / and = with non-ASCII letters.
            var cifrado = Criptografia.EncriptarInterno("Senha forte +/= ção");

            Assert.NotEqual("Senha forte +/= ção", cifrado);
            // Fails the test with a FormatException if the result is not Base64.
            Convert.FromBase64String(cifrado);
            Assert.Equal("Senha forte +/= ção", Criptografia.DesencriptarInterno(cifrado));
        }

        /// <summary>
        /// By the CPF rule the first check digit of 529.982.247 is
        /// 5×10+2×9+9×8+9×7+8×6+2×5+2×4+4×3+7×2 = 295, 295 mod 11 = 9, 11−9 = 2. The all-ones
        /// number also passes that arithmetic, yet is expected to fail.
        /// </summary>
        [Theory]
        [InlineData("529.982.247-25", true)]
        [InlineData("529.982.247-24", false)]
        [InlineData("111.111.111-11", false)]
        public void IsCpfConfereOsDigitos(string cpf, bool valido)
        {
            Assert.Equal(valido, Utils.IsCpf(cpf));
        }

        /// <summary>
        /// Standard test numbers: a leading 4 is Visa and a leading 55 falls in Mastercard's 51–55
        /// range.
        /// </summary>
        [Theory]
        [InlineData("4111 1111 1111 1111", "Visa")]
        [InlineData("5555 5555 5555 4444", "Mastercard")]
        public void VerificaBandeiraCartaoPeloInicio(string numero, string bandeira)
        {
            Assert.Equal(bandeira, Utils.VerificaBandeiraCartao(numero));
        }
    }
}
