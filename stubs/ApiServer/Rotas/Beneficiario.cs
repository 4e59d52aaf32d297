// Replacement of the app's web API: beneficiaries (dependants), their contacts, card (drawn with SkiaSharp) and coverage.
using System.Text.Json.Nodes;
using SkiaSharp;
using static ApiServer.Api;

namespace ApiServer.Rotas
{
    public static class Beneficiario
    {
        public static void Mapear(Api api)
        {
            api.Svc("/dependenteLista", r => Ok(Copias(r.Familia)));

            // A beneficiary the member does not see comes back empty (no name): the app tells it is not found.
            api.Svc("/dependenteBusca", r => Ok(r.Int("idDependente") == 0 ? r.Eu : r.Familia.FirstOrDefault(d => I(d["id"]) == r.Int("idDependente")) ?? new JsonObject()));

            api.Svc("/isResponsavel", r => Ok(B(r.Usuario["responsavel"])));

            api.Svc("/carteira", r => Ok(new JsonObject { ["ImageBase64"] = Convert.ToBase64String(Carteira(r.Dependente(r.Int("idDependente")))) }));

            // The contract and its company (the recurring card stays out), with its holder and plan.
            api.Svc("/portal", r =>
            {
                var contrato = (JsonObject)r.Contrato.DeepClone();
                contrato.Remove("cartaoRecorrente");
                var titular = api.Itens("dependentes").FirstOrDefault(d => I(d["cdAssociadoTitular"]) == r.Associado && I(d["cdGrauParentesco"]) == 1);
                contrato["nome"] = T(titular?["nome"]);
                contrato["cpf"] = T(titular?["cpf"]);
                contrato["contrato"] = T(titular?["contrato"]);
                contrato["plano"] = T(api.Item("planos", "id", I(contrato["idPlano"]))?["nome"]);
                return Ok(contrato);
            });

            // [true] when the beneficiary's newest contact is older than the interval (days).
            api.Svc("/ExigeAtualizarContato", r =>
            {
                var dias = r.Int("diasIntervaloAtualizacao");
                var ultima = Contatos(api, I(r.Dependente(r.Int("idDependente"))["id"])).Select(c => Data(T(c["tusDtAtualizacao"]))).DefaultIfEmpty(DateTime.MinValue).Max();
                return Ok(new JsonArray(dias > 0 && ultima < DateTime.Today.AddDays(-dias)));
            });

            // Updates (or adds) the beneficiary's app contacts: e-mail 50, mobile 8, fixed 1, WhatsApp 10.
            // On a first access (token "primeiroAcesso") the beneficiary is named by id or by contract.
            api.Svc("/AtualizarContato", r =>
            {
                var dependente = r.Token != "primeiroAcesso" ? r.Dependente(r.Int("idDependente"))
                    : r.Int("idDependente") > 0 ? api.Item("dependentes", "id", r.Int("idDependente"))
                    : api.Itens("dependentes").FirstOrDefault(d => I(d["cdAssociadoTitular"]) == r.Int("cdAssociado") && I(d["cdGrauParentesco"]) == 1);
                if (dependente == null)
                    throw new Falha("Dependente não encontrado.", SemDados);
                var id = I(dependente["id"]);
                var telefones = new[] { r["telefone"], r["telefone2"], r["telefoneResidencial"], r["telefoneComercial"] }.Select(Digitos).Where(t => t != "");
                var novos = telefones.Select(t => (t.Length >= 11 ? 8 : 1, t)).Append((50, (r["email"] ?? "").Trim())).Append((10, Digitos(r["whatsapp"])));
                foreach (var (tipo, valor) in novos.Where(n => n.Item2 != ""))
                {
                    var contato = Contatos(api, id).FirstOrDefault(c => I(c["tteSequencial"]) == tipo && I(c["OrigemInformacao"]) == 5);
                    if (contato == null)
                        api.Lista("contatos").Add(contato = new JsonObject
                        {
                            ["Codigo"] = api.ProximoId("contatos", "Codigo"), ["CodigoSequencial"] = id, ["OrigemInformacao"] = 5, ["tteSequencial"] = tipo,
                            ["NmContato"] = tipo == 50 ? "E-mail" : tipo == 10 ? "WhatsApp" : tipo == 8 ? "Celular" : "Telefone", ["Ativo"] = true, ["tusDtCadastro"] = Agora("s")
                        });
                    contato["Telefone"] = valor;
                    contato["tusDtAtualizacao"] = Agora("s");
                }
                if (r.Token != "primeiroAcesso")
                    r.Usuario["primeiroAcessoApp"] = false;
                return Ok(null, "Dados de contato atualizados com sucesso.");
            }, livre: true);

            // The record travels in dataObject; one the member does not see is refused (isTrue false).
            api.V2("POST", "/dependentes/buscadependente", r =>
            {
                var id = r.Int("idDependente") > 0 ? r.Int("idDependente") : I(r.Eu["id"]);
                var dependente = r.Familia.FirstOrDefault(d => I(d["id"]) == id);
                if (dependente == null)
                    throw new Falha("Dependente não encontrado.", SemDados);
                var d = (JsonObject)dependente.DeepClone();
                d["CodigoDependente"] = id;
                d["NomeDependente"] = T(d["nome"]);
                d["NomeMaeDependente"] = T(d["nomeMae"]);
                d["DataNascimento"] = Data(T(d["nascimento"])).ToString("yyyy-MM-ddTHH:mm:ss");
                d["Contatos"] = new JsonArray(Contatos(api, id).Select(c => (JsonNode)new JsonObject
                {
                    ["Ativo"] = true, ["Codigo"] = I(c["Codigo"]), ["CodigoSequencial"] = id, ["OrigemInformacao"] = I(c["OrigemInformacao"]),
                    ["sNmContato"] = T(c["NmContato"]), ["Telefone"] = T(c["Telefone"]), ["tteSequencial"] = I(c["tteSequencial"])
                }).ToArray());
                return Ok(d);
            });

            // Only the holder of the current contract includes a dependant; the answer is read by status.
            api.V2("POST", "/Dependentes/Incluir", r =>
            {
                if (!r.Titular || r.Int("codigoAssociado") != r.Associado)
                    throw new Falha("Somente o titular do contrato pode incluir dependentes.", status: 403);
                var cpf = Digitos(r["numeroCpfDependente"]);
                if (string.IsNullOrWhiteSpace(r["nomeDependente"]) || cpf.Length != 11)
                    throw new Falha("Informe o nome e o CPF do dependente.");
                if (r.Familia.Any(d => T(d["cpf"]) == cpf))
                    throw new Falha("Já existe um beneficiário com este CPF no contrato.");
                var plano = api.Item("planos", "id", r.Int("codigoPlano")) ?? throw new Falha("Plano não encontrado.");
                var grau = api.Item("grausParentesco", "cd_grau_parentesco", r.Int("codigoGrauParentesco")) ?? throw new Falha("Parentesco não encontrado.");
                var novo = new JsonObject
                {
                    ["id"] = api.ProximoId("dependentes"), ["nome"] = r["nomeDependente"].Trim().ToUpperInvariant(), ["cpf"] = cpf,
                    ["nascimento"] = Data(r["dataNascimento"]).ToString("dd/MM/yyyy"), ["nomeMae"] = (r["nomeMaeDependente"] ?? "").Trim().ToUpperInvariant(),
                    ["cns"] = r["numeroCns"], ["sexo"] = r.Bool("sexo") ? "MASCULINO" : "FEMININO",
                    ["parentesco"] = T(grau["nm_grau_parentesco"]), ["cdGrauParentesco"] = I(grau["cd_grau_parentesco"]),
                    ["dataContratacao"] = Data(r["dataAssinaturaContrato"]).ToString("dd/MM/yyyy"), ["idPlano"] = I(plano["id"]), ["plano"] = T(plano["nome"]),
                    ["situacao"] = "EM ANÁLISE", ["CodigoSituacaoHistorico"] = r.Int("cd_situacao"), ["NomeSituacaoHistorico"] = "INCLUSÃO SOLICITADA",
                    ["cdAssociadoTitular"] = r.Associado, ["mesAnoPrimeiroPagamento"] = r.Int("mesAnoPrimeiroPagamento")
                };
                foreach (var campo in new[] { "contrato", "tipoContratacao", "segmentacao", "abrangencia", "tipoPagamento" })
                    novo[campo] = r.Eu[campo]?.DeepClone();
                api.Lista("dependentes").Add(novo);
                return Ok(novo, "Dependente incluído com sucesso.");
            }, porStatus: true);

            // Name, birth date, mother and, with a CEP, the address (street, district, city, UF from the CEP).
            api.V2("POST", "/Dependentes/EditarDependenteApp", r =>
            {
                var dependente = r.Dependente(r.Int("Id"));
                if (string.IsNullOrWhiteSpace(r["NomeDependente"]))
                    throw new Falha("Informe o nome.");
                dependente["nome"] = r["NomeDependente"].Trim();
                dependente["nomeMae"] = (r["NomeMaeDependente"] ?? "").Trim();
                if (Data(r["DataNascimento"]) is var nascimento && nascimento != DateTime.MinValue)
                    dependente["nascimento"] = nascimento.ToString("dd/MM/yyyy");
                var cep = Digitos(r["LogCep"]);
                if (cep != "")
                {
                    var endereco = api.Item("ceps", "CepRua", cep) ?? throw new Falha("CEP não encontrado.");
                    dependente["LogCep"] = cep;
                    dependente["EndLogradouro"] = T(endereco["Endereco"]);
                    dependente["Bairro"] = T(endereco["Bairro"]);
                    dependente["Cidade"] = T(endereco["Municipio"]);
                    dependente["Uf"] = T(endereco["Uf"]);
                    dependente["EndNumero"] = r.Int("EndNumero");
                    dependente["EndComplemento"] = r["EndComplemento"];
                }
                return Ok(dependente, "Dados alterados com sucesso.");
            }, porStatus: true);

            // Active contacts of a beneficiary; tipo is their OrigemInformacao (5 = from the app).
            api.V2("GET", "/contatos", r =>
                Ok(Copias(Contatos(api, I(r.Dependente(r.Int("idDependente"))["id"])).Where(c => I(c["OrigemInformacao"]) == r.Int("tipo")))));

            // A ContatoCompleto (no token field: an optional ?token= names the member); read by status.
            api.V2("POST", "/contatos", r =>
            {
                var id = r.Int("CodigoSequencial");
                if (r.Token != null) r.Dependente(id);
                else if (api.Item("dependentes", "id", id) == null) throw new Falha("Dependente não encontrado.", status: 404);
                if (string.IsNullOrWhiteSpace(r["Telefone"]))
                    throw new Falha("Informe o contato.");
                var contato = (JsonObject)r.Corpo.DeepClone();
                contato["Codigo"] = api.ProximoId("contatos", "Codigo");
                contato["Ativo"] = true;
                api.Lista("contatos").Add(contato);
                return Ok(contato, "Contato incluído com sucesso.");
            }, porStatus: true, livre: true);

            api.V2("POST", "/contatos/desativar", r =>
            {
                var contato = api.Item("contatos", "Codigo", r.Int("codigo"));
                if (contato == null || !r.Familia.Any(d => I(d["id"]) == I(contato["CodigoSequencial"])))
                    throw new Falha("Contato não encontrado.", SemDados);
                contato["Ativo"] = false;
                contato["tusDtAtualizacao"] = Agora("s");
                return Ok(null, "Contato desativado.");
            });

            api.V2("GET", "/cep", r => Ok(api.Item("ceps", "CepRua", Digitos(r["cep"])) ?? throw new Falha("CEP não encontrado.", SemDados)), livre: true);

            api.V2("GET", "/GrauParentesco", r => api.Listar("grausParentesco"));

            // Coverage: each procedure of the specialties the beneficiary's plan covers, with the end of
            // its waiting period when that is still ahead (empty = available).
            api.V2("GET", "/dependentes/carenciaAtendimento", r =>
            {
                var dependente = r.Dependente(r.Int("idDependente"));
                var lista = from e in Especialidades(api, dependente)
                            from p in e["procedimentos"].AsArray()
                            select (JsonNode)new JsonObject
                            {
                                ["IdEspecialidade"] = I(e["id"]), ["NomeEspecialidade"] = T(e["nome"]), ["Id"] = I(p["Id"]), ["Nome"] = T(p["Nome"]),
                                ["DataCarencia"] = FimCarencia(api, dependente, I(e["id"]))
                            };
                return Ok(new JsonArray(lista.ToArray()));
            });
        }

        // The beneficiary's member card, drawn as a PNG: name, card number, plan and contract.
        private static byte[] Carteira(JsonObject dependente)
        {
            using var superficie = SKSurface.Create(new SKImageInfo(640, 400));
            var tela = superficie.Canvas;
            tela.Clear(SKColors.White);
            using var fundo = new SKPaint { Color = new SKColor(0, 94, 160), IsAntialias = true };
            tela.DrawRoundRect(10, 10, 620, 380, 24, 24, fundo);
            using var texto = new SKPaint { Color = SKColors.White, IsAntialias = true };
            using var rotulo = new SKFont(SKTypeface.Default, 16);
            using var valor = new SKFont(SKTypeface.FromFamilyName(null, SKFontStyle.Bold), 26);
            tela.DrawText("CARTEIRINHA VIRTUAL", 40, 60, rotulo, texto);
            var campos = new[] { ("NOME", "nome"), ("CARTEIRA", "carteira"), ("PLANO", "plano"), ("CONTRATO", "contrato") };
            for (int i = 0; i < campos.Length; i++)
            {
                tela.DrawText(campos[i].Item1, 40, 110 + i * 70, rotulo, texto);
                tela.DrawText(T(dependente[campos[i].Item2]), 40, 140 + i * 70, valor, texto);
            }
            using var imagem = superficie.Snapshot();
            using var png = imagem.Encode(SKEncodedImageFormat.Png, 100);
            return png.ToArray();
        }

        /// <summary>A beneficiary's active contacts (ContatoCompleto records).</summary>
        internal static IEnumerable<JsonObject> Contatos(Api api, int idDependente) =>
            api.Itens("contatos").Where(c => I(c["CodigoSequencial"]) == idDependente && B(c["Ativo"]));

        internal static string Email(Api api, int idDependente) => T(Contatos(api, idDependente).FirstOrDefault(c => I(c["tteSequencial"]) == 50)?["Telefone"]);

        /// <summary>The specialties the beneficiary's plan covers.</summary>
        internal static IEnumerable<JsonObject> Especialidades(Api api, JsonObject dependente)
        {
            var cobertas = api.Item("planos", "id", I(dependente["idPlano"]))?["especialidades"]?.AsArray().Select(I).ToList() ?? new List<int>();
            return api.Itens("especialidades").Where(e => cobertas.Contains(I(e["id"])));
        }

        /// <summary>The end (dd/MM/yyyy) of the beneficiary's waiting period for a specialty, or "" when none is ahead.</summary>
        internal static string FimCarencia(Api api, JsonObject dependente, int especialidade) =>
            api.Itens("carencias").Where(c => I(c["idDependente"]) == I(dependente["id"]) && I(c["idEspecialidade"]) == especialidade && Data(T(c["fim"])) > DateTime.Today)
                .Select(c => T(c["fim"])).FirstOrDefault() ?? "";
    }
}
