// Replacement of the app's web API: login, plan switch, logout, passwords and the app's settings.
using System.Globalization;
using System.Text.Json.Nodes;
using IxvoZa.Core;
using static ApiServer.Api;

namespace ApiServer.Rotas
{
    public static class Autenticacao
    {
        public static void Mapear(Api api)
        {
            // The password arrives encrypted with the app's cipher, its "+" sent as the text "%2B".
            // A member who must change the password gets an empty sessionToken and no session.
            api.Svc("/autenticacaov2", r =>
            {
                var cpf = Digitos(r["cpf"]);
                var usuario = api.Item("usuarios", "cpf", cpf);
                if (usuario == null || Decifrar((r["senha"] ?? "").Replace("%2B", "+")) != T(usuario["senha"]))
                    throw new Falha("CPF ou senha inválidos.", FalhaAutenticacao);
                var contratos = usuario["associados"].AsArray().Select(a => api.Item("associados", "id", I(a))).ToList();
                var empresas = (r["listaEmpresa"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
                if (empresas.Length > 0 && !contratos.Any(c => empresas.Contains(T(c["cd_Empresa"]))))
                    throw new Falha("Sua empresa não permite o acesso pelo aplicativo.", FalhaAutenticacao);
                var contrato = contratos[0];
                var eu = Beneficiario(api, cpf, I(contrato["id"]));
                var token = B(usuario["trocarSenha"]) ? "" : Guid.NewGuid().ToString("N");
                if (token != "")
                    api.Sessoes[token] = new JsonObject { ["cpf"] = cpf, ["associado"] = I(contrato["id"]), ["dependente"] = I(eu["id"]) };
                var contatos = Rotas.Beneficiario.Contatos(api, I(eu["id"])).ToList();
                return Ok(new JsonObject
                {
                    ["userName"] = T(eu["nome"]),
                    ["authenticationToken"] = token,
                    ["sessionToken"] = token,
                    ["agenda"] = B(usuario["agenda"]),
                    ["carteira"] = B(usuario["carteira"]),
                    ["email"] = T(contatos.FirstOrDefault(c => I(c["tteSequencial"]) == 50)?["Telefone"]),
                    ["telefone"] = T(contatos.FirstOrDefault(c => I(c["tteSequencial"]) != 50)?["Telefone"]),
                    ["planos"] = string.Join("/", contratos.Select(c => $"{c["id"]}:{api.Item("planos", "id", I(c["idPlano"]))["nome"]}")),
                    ["codigoDependente"] = I(eu["id"]),
                    ["codigoGrauParentesco"] = I(eu["cdGrauParentesco"]),
                    ["codigoUsuario"] = I(contrato["id"]),
                    ["tipoEmpresa"] = I(contrato["tipoEmpresa"]),
                    ["cpf"] = cpf,
                    ["idPlano"] = I(eu["idPlano"]),
                    ["primeiroAcessoApp"] = B(usuario["primeiroAcessoApp"])
                });
            }, livre: true);

            // Plan switch: the session moves to another contract of the same member.
            api.Svc("/alterarassociado", r =>
            {
                var associado = r.Int("associado");
                if (!r.Usuario["associados"].AsArray().Any(a => I(a) == associado))
                    throw new Falha("Plano não encontrado para este usuário.");
                r.Sessao["associado"] = associado;
                r.Sessao["dependente"] = I(Beneficiario(api, T(r.Sessao["cpf"]), associado)["id"]);
                return Ok(null, "Plano alterado com sucesso.");
            });

            api.Svc("/desconectar", r =>
            {
                api.Sessoes.Remove(r.Token);
                return Ok(null, "Sessão encerrada.");
            });

            api.Svc("/mensagemPrimeiroAcesso", r => Ok(null, T(api.Dados["mensagens"]["primeiroAcesso"])), livre: true);

            // A forgotten password is replaced by a provisional one, e-mailed (kept in "emails"),
            // that must be changed at the next login. On a first access the account is created.
            api.Svc("/esqueciMinhaSenha", r =>
            {
                var cpf = Digitos(r["id"]);
                var usuario = api.Item("usuarios", "cpf", cpf);
                var dependente = usuario != null ? Beneficiario(api, cpf, I(usuario["associados"][0]))
                    : r.Bool("primeiroAcesso") ? api.Item("dependentes", "id", r.Int("cdDependente")) : null;
                if (dependente == null || T(dependente["cpf"]) != cpf)
                    throw new Falha("CPF não encontrado.", SemDados);
                var email = Rotas.Beneficiario.Email(api, I(dependente["id"]));
                if (email == "")
                    throw new Falha("Não há e-mail cadastrado para este CPF. Entre em contato com a operadora.", SemDados);
                if (usuario == null)
                {
                    usuario = new JsonObject
                    {
                        ["cpf"] = cpf, ["associados"] = new JsonArray(I(dependente["cdAssociadoTitular"])), ["agenda"] = true, ["carteira"] = true,
                        ["responsavel"] = I(dependente["cdGrauParentesco"]) == 1, ["primeiroAcessoApp"] = false
                    };
                    api.Lista("usuarios").Add(usuario);
                }
                var senha = Random.Shared.Next(100000, 1000000).ToString();
                usuario["senha"] = senha;
                usuario["trocarSenha"] = true;
                api.Lista("emails").Add(new JsonObject { ["para"] = email, ["assunto"] = "Senha do aplicativo", ["texto"] = $"Sua senha provisória é {senha}.", ["data"] = Agora() });
                return Ok(null, "Você receberá um e-mail em instantes.", "Esqueci minha senha");
            }, livre: true);

            // The passwords arrive in plain text here (not encrypted, unlike login), and are read
            // from the JSON body only, never from the address.
            api.Svc("/alterarSenha", r =>
            {
                var corpo = r.Corpo as JsonObject;
                var usuario = api.Item("usuarios", "cpf", Digitos(T(corpo?["cpf"]))) ?? throw new Falha("Usuário não reconhecido.");
                if (T(corpo["senhaAtual"]) != T(usuario["senha"]))
                    throw new Falha("A senha atual não confere.");
                if (string.IsNullOrEmpty(T(corpo["senhaNova"])))
                    throw new Falha("Informe a nova senha.");
                usuario["senha"] = T(corpo["senhaNova"]);
                usuario["trocarSenha"] = false;
                return Ok(null, "Senha alterada com sucesso");
            }, livre: true);

            // First access: the beneficiary is found by CPF, birth date (yyyy-MM-dd) and full name.
            api.Svc("/validarUsuario", r =>
            {
                var nascimento = DateTime.TryParse(r["datanascimento"], CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d.ToString("dd/MM/yyyy") : "";
                var dependente = api.Itens("dependentes").FirstOrDefault(x => T(x["cpf"]) == Digitos(r["login"]) && T(x["nascimento"]) == nascimento
                    && string.Equals(T(x["nome"]), (r["nomeCompleto"] ?? "").Trim(), StringComparison.OrdinalIgnoreCase));
                return dependente != null ? Ok(dependente) : throw new Falha("Os dados informados não conferem com o cadastro.");
            }, livre: true);

            // The ConfiguracoesApp of the app's configuration id (the first one when the id is unknown).
            api.Svc("/configuracaoApp", r => Ok(api.Itens("configuracoesApp").FirstOrDefault(c => I(c["idAppConfiguracao"]) == r.Int("idAppConfiguracao"))
                ?? api.Itens("configuracoesApp").First()), livre: true);
        }

        /// <summary>The member's own beneficiary record in a contract.</summary>
        internal static JsonObject Beneficiario(Api api, string cpf, int associado) =>
            api.Itens("dependentes").First(d => T(d["cpf"]) == cpf && I(d["cdAssociadoTitular"]) == associado);

        private static string Decifrar(string texto)
        {
            try
            {
                return Criptografia.DesencriptarInterno(texto);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
