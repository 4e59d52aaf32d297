// Replacement of the app's web API: what every route shares (envelope, session, data access).
using System.Globalization;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace ApiServer
{
    /// <summary>
    /// A refused request. Replied as isTrue false with the text in message and resultMessage and
    /// Codigo as resultCode; or, with Status set (or on a route that answers by status), as that
    /// HTTP status with the body {"fonte","mensagem"} that the app's HttpException reads.
    /// </summary>
    public class Falha : Exception
    {
        public int Codigo { get; }
        public int Status { get; }

        public Falha(string mensagem, int codigo = 5, int status = 0) : base(mensagem)
        {
            Codigo = codigo;
            Status = status;
        }
    }

    public class Api
    {
        // resultCode values the app knows (RESULT_CODE_*); 1 is success.
        public const int SemDados = 2, TokenInvalido = 6, FalhaAutenticacao = 7;

        private static readonly JsonSerializerOptions opcoes = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        private static readonly Regex dataRelativa = new(@"^\{hoje([+-]\d+)?(?::(.+))?\}$");
        private readonly WebApplication app;

        public JsonObject Dados { get; }

        /// <summary>Open sessions: token → {cpf, associado, dependente}.</summary>
        public JsonObject Sessoes => (JsonObject)Dados["sessoes"];

        public Api(WebApplication app, JsonObject dados)
        {
            this.app = app;
            Dados = dados;
        }

        /// <summary>
        /// Reads the data file. A text such as "{hoje+10}" or "{hoje-3:s}" becomes that date counted
        /// from today, in the format after the colon (default dd/MM/yyyy), so dates never go stale.
        /// </summary>
        public static JsonObject Carregar(string arquivo)
        {
            var dados = JsonNode.Parse(File.ReadAllText(arquivo)).AsObject();
            Resolver(dados);
            dados["sessoes"] = new JsonObject();
            return dados;
        }

        private static void Resolver(JsonNode no)
        {
            if (no is JsonObject objeto)
                foreach (var chave in objeto.Select(p => p.Key).ToList())
                {
                    if (DataRelativa(objeto[chave]) is string texto) objeto[chave] = texto;
                    else Resolver(objeto[chave]);
                }
            else if (no is JsonArray lista)
                for (var i = 0; i < lista.Count; i++)
                {
                    if (DataRelativa(lista[i]) is string texto) lista[i] = texto;
                    else Resolver(lista[i]);
                }
        }

        private static string DataRelativa(JsonNode no)
        {
            var m = no is JsonValue v && v.TryGetValue<string>(out var s) ? dataRelativa.Match(s) : Match.Empty;
            if (!m.Success) return null;
            var dias = m.Groups[1].Success ? int.Parse(m.Groups[1].Value) : 0;
            return DateTime.Today.AddDays(dias).ToString(m.Groups[2].Success ? m.Groups[2].Value : "dd/MM/yyyy", CultureInfo.InvariantCulture);
        }

        // Routes. webApi: POST, parameters in the query; webApiV2: the verb given. Paths match
        // case-insensitively.
        public void Svc(string caminho, Func<Requisicao, IResult> acao, bool livre = false) => Mapear("POST", "/mobile/UsuarioPlano.svc" + caminho, acao, livre: livre);

        public void V2(string verbo, string caminho, Func<Requisicao, IResult> acao, bool porStatus = false, bool livre = false) => Mapear(verbo, "/v2/api" + caminho, acao, porStatus, livre);

        /// <summary>
        /// Maps one route. Handlers run one at a time over the data. Unless livre, the request's
        /// session token must be one that login issued. porStatus: the app reads only the HTTP
        /// status, so a refusal is 400 (401 for an unknown token) instead of isTrue false.
        /// </summary>
        public void Mapear(string verbo, string caminho, Func<Requisicao, IResult> acao, bool porStatus = false, bool livre = false)
        {
            app.MapMethods(caminho, new[] { verbo }, async (HttpContext contexto) =>
            {
                var requisicao = await Requisicao.Ler(contexto, this);
                lock (Dados)
                {
                    try
                    {
                        if (!livre) _ = requisicao.Sessao;
                        return acao(requisicao);
                    }
                    catch (Falha f) when (f.Status == 0 && !porStatus)
                    {
                        return Envelope(false, f.Codigo, f.Message, f.Message, null);
                    }
                    catch (Falha f)
                    {
                        return Erro(f.Status != 0 ? f.Status : f.Codigo == TokenInvalido ? 401 : 400, caminho, f.Message);
                    }
                    catch (Exception e)
                    {
                        return Erro(500, caminho, e.Message);
                    }
                }
            });
        }

        // Replies: the envelope of API.md §2, or an error body for a non-2xx status.
        public static IResult Ok(JsonNode dados = null, string mensagem = null, string titulo = null) => Envelope(true, 1, mensagem, null, dados, titulo);

        public static IResult Envelope(bool verdadeiro, int codigo, string mensagem, string retornoMensagem, JsonNode dados, string titulo = null) =>
            Json(new JsonObject
            {
                ["isTrue"] = verdadeiro,
                ["resultCode"] = codigo,
                ["message"] = mensagem,
                ["resultMessage"] = retornoMensagem,
                ["title"] = titulo,
                ["dataObject"] = dados?.Parent == null ? dados : dados.DeepClone()
            });

        public static IResult Erro(int status, string fonte, string mensagem) => Json(new JsonObject { ["fonte"] = fonte, ["mensagem"] = mensagem }, status);

        private static IResult Json(JsonNode corpo, int status = 200) => Results.Content(corpo.ToJsonString(opcoes), "application/json; charset=utf-8", null, status);

        /// <summary>Replies a whole list of the data to a logged member.</summary>
        public IResult Listar(string lista) => Ok(Lista(lista));

        // Data access.
        public JsonArray Lista(string nome) => (JsonArray)(Dados[nome] ??= new JsonArray());

        public IEnumerable<JsonObject> Itens(string lista) => Lista(lista).OfType<JsonObject>();

        public JsonObject Item(string lista, string campo, object valor) => Itens(lista).FirstOrDefault(i => T(i[campo]) == valor?.ToString());

        public int ProximoId(string lista, string campo = "id") => Itens(lista).Select(i => I(i[campo])).DefaultIfEmpty().Max() + 1;

        public static JsonArray Copias(IEnumerable<JsonNode> itens) => new(itens.Select(i => i?.DeepClone()).ToArray());

        // Values: text, int and bool of a node (null gives "", 0, false); dates as the app writes them.
        public static string T(JsonNode no) => no?.ToString() ?? "";

        public static int I(JsonNode no) => int.TryParse(T(no), out var v) ? v : 0;

        public static bool B(JsonNode no) => bool.TryParse(T(no), out var v) && v;

        public static string Digitos(string texto) => Regex.Replace(texto ?? "", "[^0-9]", "");

        public static string Agora(string formato = "dd/MM/yyyy HH:mm:ss") => DateTime.Now.ToString(formato, CultureInfo.InvariantCulture);

        /// <summary>A date written dd/MM/yyyy (time optional) or ISO 8601; DateTime.MinValue if neither.</summary>
        public static DateTime Data(string texto) =>
            DateTime.TryParseExact(texto, new[] { "dd/MM/yyyy", "dd/MM/yyyy HH:mm:ss", "dd/MM/yyyy HH:mm" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d)
            || DateTime.TryParse(texto, CultureInfo.InvariantCulture, DateTimeStyles.None, out d) ? d : DateTime.MinValue;
    }

    /// <summary>One request: its parameters, its JSON body and the member its session token names.</summary>
    public class Requisicao
    {
        private readonly HttpContext contexto;
        private readonly Api api;

        /// <summary>The JSON body (property names matched case-insensitively), or null.</summary>
        public JsonNode Corpo { get; private set; }

        private Requisicao(HttpContext contexto, Api api)
        {
            this.contexto = contexto;
            this.api = api;
        }

        public static async Task<Requisicao> Ler(HttpContext contexto, Api api)
        {
            var requisicao = new Requisicao(contexto, api);
            var texto = await new StreamReader(contexto.Request.Body).ReadToEndAsync();
            try
            {
                if (texto.Trim().Length > 0) requisicao.Corpo = JsonNode.Parse(texto, new JsonNodeOptions { PropertyNameCaseInsensitive = true });
            }
            catch (JsonException)
            {
            }
            return requisicao;
        }

        /// <summary>A parameter as text: from the query (raw, as the app sends it), else from the JSON body (an array's first item).</summary>
        public string this[string nome] => contexto.Request.Query.TryGetValue(nome, out var v)
            ? v.ToString()
            : (Corpo as JsonObject ?? (Corpo as JsonArray)?.FirstOrDefault() as JsonObject)?[nome]?.ToString();

        public int Int(string nome) => int.TryParse(this[nome], out var v) ? v : 0;

        public bool Bool(string nome) => bool.TryParse(this[nome], out var v) && v;

        public string Token => this["token"] ?? this["tokenSessao"];

        /// <summary>The session that login opened for this request's token; an unknown token is refused (resultCode 6).</summary>
        public JsonObject Sessao => api.Sessoes[Token ?? ""] as JsonObject ?? throw new Falha("Sessão expirada. Faça o login novamente.", Api.TokenInvalido);

        public JsonObject Usuario => api.Item("usuarios", "cpf", Api.T(Sessao["cpf"]));

        /// <summary>The contract (associado) chosen at login or by a plan switch.</summary>
        public int Associado => Api.I(Sessao["associado"]);

        public JsonObject Contrato => api.Item("associados", "id", Associado);

        /// <summary>The logged member's own beneficiary record in the current contract.</summary>
        public JsonObject Eu => api.Item("dependentes", "id", Api.I(Sessao["dependente"]));

        public bool Titular => Api.I(Eu["cdGrauParentesco"]) == 1;

        /// <summary>The beneficiaries the member sees: the holder sees the whole contract (self first), a dependant only self.</summary>
        public IEnumerable<JsonObject> Familia => Titular
            ? api.Itens("dependentes").Where(d => Api.I(d["cdAssociadoTitular"]) == Associado).OrderBy(d => d != Eu)
            : new[] { Eu };

        /// <summary>One beneficiary of the member's family (0 = self), or a refusal.</summary>
        public JsonObject Dependente(int id) => id == 0 ? Eu : Familia.FirstOrDefault(d => Api.I(d["id"]) == id) ?? throw new Falha("Dependente não encontrado.", Api.SemDados);
    }
}
