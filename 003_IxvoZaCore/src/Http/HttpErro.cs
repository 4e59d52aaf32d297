/*
 * Shape of a JSON error body; HttpException.Message parses the response into it and reads
 * mensagem.
 */
namespace IxvoZa.Core.Http
{
    public class HttpErro
    {
        public string fonte { get; set; }
        public string mensagem { get; set; }
    }
}
