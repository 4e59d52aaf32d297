/*
 * Starts a fresh session with no sign-in and checks that the first screen is the login page with
 * its fields, access button and forgotten-password link.
 */
using Xunit;

namespace Associado.Tests.Jobs
{
    public class InicioTests
    {
        [Fact]
        public void Start_ShowsTheLoginPageWithItsFields()
        {
            using var sessao = new Sessao();

            var tela = sessao.Executar("show");

            Assert.Contains("== PagLogin", tela);
            Assert.Contains("{txtLogin}", tela);
            Assert.Contains("{txtSenha}", tela);
            Assert.Contains("[ Acessar ]", tela);
            Assert.Contains("Esqueci minha senha", tela);
        }
    }
}
