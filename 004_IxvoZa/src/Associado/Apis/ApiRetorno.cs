/*
 * Maps the JSON envelope that every reply is parsed into, with JsonProperty naming each wire
 * field, plus a loosely typed JsonRetorno shape.
 */
using IxvoZa.Core;

namespace IxvoZa.Associado.Apis
{
    public class ApiRetorno
    {
        /// <summary>
        /// isTrue is the flag every caller checks before it uses dataObject or message.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("isTrue")]
        public bool verdadeiro { get; set; }
        [Newtonsoft.Json.JsonProperty("title")]
        public string titulo { get; set; }
        [Newtonsoft.Json.JsonProperty("message")]
        public string mensagem { get; set; }
        [Newtonsoft.Json.JsonProperty("resultMessage")]
        public string retornoMensagem { get; set; }
        [Newtonsoft.Json.JsonProperty("resultCode")]
        public ApiTiposRetorno retornoTipo { get; set; }
        [Newtonsoft.Json.JsonProperty("isEncrypted")]
        public bool criptografado { get; set; }
        /// <summary>
        /// Because this is declared as object, Newtonsoft leaves nested JSON as a token, which
        /// callers turn back into text with ToString and parse again into a typed model.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("dataObject")]
        public object conteudo { get; set; }
        [Newtonsoft.Json.JsonProperty("dados")]
        public object dados { get; set; }
        [Newtonsoft.Json.JsonProperty("erro")]
        public object erro { get; set; }
    }

    /// <summary>
    /// No JsonProperty attributes are set here, so Newtonsoft matches these properties by name,
    /// ignoring case.
    /// </summary>
    public class JsonRetorno
    {
        public object contentType { get; set; }
        public object serializerSettings { get; set; }
        public object statusCode { get; set; }
        public object value { get; set; }
    }
}
