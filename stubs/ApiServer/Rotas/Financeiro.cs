// Replacement of the app's web API: invoices (boleto, Pix, card payment) and the recurring card.
using System.Text.Json.Nodes;
using IxvoZa.Core;
using static ApiServer.Api;

namespace ApiServer.Rotas
{
    public static class Financeiro
    {
        private static readonly string[] Cifrados = { "Numero", "Nome", "CpfTitular", "CodigoSeguranca", "Validade" };

        public static void Mapear(Api api)
        {
            // The recurring cards are kept encrypted with the app's cipher (brand in clear); the data file holds them in clear.
            foreach (var cartao in api.Itens("associados").Select(a => a["cartaoRecorrente"]).OfType<JsonObject>())
                foreach (var campo in Cifrados)
                    cartao[campo] = Criptografia.EncriptarInterno(T(cartao[campo]));

            api.Svc("/faturas", r => Ok(Copias(api.Itens("faturas").Where(f => I(f["associado"]) == r.Associado))));

            api.Svc("/boleto", r => Ok(T(Aberta(api, r)["linhaDigitavel"])));

            api.Svc("/pix", r =>
            {
                var fatura = Aberta(api, r);
                return I(fatura["idTipoPagamentoPix"]) > 0 ? Ok(T(fatura["pixCopiaECola"])) : throw new Falha("Pix indisponível para esta fatura.");
            });

            // The digitable line is e-mailed to the member (kept in "emails").
            api.Svc("/enviarEmailFatura", r =>
            {
                var email = Beneficiario.Email(api, I(r.Eu["id"]));
                if (email == "")
                    throw new Falha("Não há e-mail cadastrado. Atualize seus contatos.");
                api.Lista("emails").Add(new JsonObject { ["para"] = email, ["assunto"] = $"Boleto com vencimento em {r["data"]}", ["texto"] = r["codigoBarra"], ["data"] = Agora() });
                return Ok(null, $"A linha digitável foi enviada para {email}.");
            });

            api.Svc("/verificaSeEmpresaAlteraCartaoRecorrente", r => Ok(B(r.Contrato["alteraCartaoRecorrente"])));

            // The contract's recurring card, as stored: fields encrypted, brand in clear.
            api.Svc("/recuperaDadosCartaoUsuario", r =>
                r.Contrato["cartaoRecorrente"] is JsonObject cartao ? Ok(cartao) : Envelope(true, SemDados, "Nenhum cartão cadastrado.", null, null));

            // Encrypted fields (decoded once, so their "%2B" is already "+"), stored as sent; empty or "NULL" keeps the stored value.
            api.Svc("/alteraDadosCartaoUsuario", r =>
            {
                if (!B(r.Contrato["alteraCartaoRecorrente"]))
                    throw new Falha("Sua empresa não permite alterar o cartão recorrente.");
                var atual = r.Contrato["cartaoRecorrente"] as JsonObject ?? new JsonObject();
                var novo = new JsonObject();
                foreach (var (campo, parametro) in Cifrados.Zip(new[] { "numeroCartao", "nomeTitular", "cpfTitular", "codigoSeguranca", "validade" }))
                {
                    var valor = Decifrar(r[parametro]);
                    novo[campo] = valor == "" || valor == "NULL" ? T(atual[campo]) : r[parametro];
                }
                var numero = Decifrar(T(novo["Numero"]));
                novo["Bandeira"] = Utils.VerificaBandeiraCartao(numero);
                if (Digitos(numero).Length < 13 || T(novo["Bandeira"]) == "")
                    throw new Falha("Cartão inválido.");
                r.Contrato["cartaoRecorrente"] = novo;
                return Ok(null, "Cartão recorrente alterado com sucesso.");
            });

            api.Svc("/verificaBandeiraCartao", r =>
            {
                var bandeira = Utils.VerificaBandeiraCartao(Decifrar(r["numeroCartao"]));
                return bandeira != "" ? Ok(new JsonObject { ["ds_bandeira"] = bandeira }) : throw new Falha("Cartão inválido.", SemDados);
            });

            // Card payment of an open invoice (the app sends no token here): the invoice becomes paid.
            api.Mapear("POST", "/api/odontocob/pagamentocartao", r =>
            {
                var fatura = api.Item("faturas", "id", r.Int("id")) ?? throw new Falha("Fatura não encontrada.");
                if (T(fatura["tipoRecebimento"]) != "ABERTO")
                    throw new Falha("Esta fatura já foi paga.");
                var cartao = r.Corpo?["cartao"];
                var numero = Digitos(T(cartao?["Numero"]));
                var bandeira = Utils.VerificaBandeiraCartao(numero);
                if (numero.Length < 13 || bandeira == "" || T(cartao["CodigoSeguranca"]) == "")
                    throw new Falha("Cartão inválido.");
                fatura["tipoRecebimento"] = "PAGO";
                fatura["idTipoRecebimento"] = 2;
                fatura["pagamento"] = Agora("dd/MM/yyyy");
                fatura["tipoPagamento"] = $"Cartão de crédito {bandeira}";
                api.Lista("pagamentos").Add(new JsonObject { ["idFatura"] = I(fatura["id"]), ["valor"] = r.Corpo["valor"]?.DeepClone(), ["bandeira"] = bandeira, ["final"] = numero[^4..], ["data"] = Agora() });
                return Ok(null, "Pagamento efetuado com sucesso.");
            }, livre: true);
        }

        /// <summary>An open invoice (idParcela) of the member's contract.</summary>
        private static JsonObject Aberta(Api api, Requisicao r)
        {
            var fatura = api.Itens("faturas").FirstOrDefault(f => I(f["id"]) == r.Int("idParcela") && I(f["associado"]) == r.Associado)
                ?? throw new Falha("Fatura não encontrada.", SemDados);
            return T(fatura["tipoRecebimento"]) == "ABERTO" ? fatura : throw new Falha("Esta fatura já foi paga.");
        }

        private static string Decifrar(string texto)
        {
            try
            {
                return string.IsNullOrEmpty(texto) ? "" : Criptografia.DesencriptarInterno(texto);
            }
            catch (Exception)
            {
                throw new Falha("Dados do cartão inválidos.");
            }
        }
    }
}
