// Replacement of the app's web API: the provider network (clinics, dentists) and its places.
using System.Globalization;
using System.Text.Json.Nodes;
using IxvoZa.Core;
using static ApiServer.Api;

namespace ApiServer.Rotas
{
    public static class Rede
    {
        public static void Mapear(Api api)
        {
            api.Svc("/especialidade", r => api.Listar("especialidades"));

            api.Svc("/planos", r => api.Listar("planos"));

            api.Svc("/uf", r => api.Listar("ufs"));

            api.Svc("/municipio", r => Ok(Copias(Cidades(api, r.Int("uf"), r.Int("especialidade")))));

            api.Svc("/bairro", r => Ok(Copias(Bairros(api, r.Int("municipio"), 0))));

            api.Svc("/regiaoMunicipio", r => Ok(Copias(api.Itens("regioes").Where(g => I(g["municipioId"]) == r.Int("municipio")))));

            api.Svc("/produtosAtendidos", r => Ok(api.Item("clinicas", "Id", r.Int("filialId"))?["produtos"] ?? throw new Falha("Clínica não encontrada.", SemDados)));

            // Clinics of the plan, filtered by every criterion sent; nearest first when a position is
            // sent. No clinic: an empty text, which the app shows as "Busca sem resultados.".
            api.Svc("/redeDeAtendimento", r =>
            {
                var clinicas = Clinicas(api, r.Int("especialidade")).Where(c => c["planos"].AsArray().Any(p => I(p) == r.Int("plano"))
                    && Igual(c["ufId"], r.Int("uf")) && Igual(c["municipioId"], r.Int("municipio")) && Igual(c["bairroId"], r.Int("bairro"))
                    && Igual(c["regiaoId"], r.Int("regiaoMunicipioId")) && Contem(T(c["nomeFantasia"]), r["fantasia"])
                    && (string.IsNullOrEmpty(r["dentista"]) || c["funcionarios"].AsArray().Any(f => Contem(T(f["nome"]), r["dentista"]))));
                if (double.TryParse(r["latitude"], NumberStyles.Float, CultureInfo.InvariantCulture, out var latitude)
                    && double.TryParse(r["longitude"], NumberStyles.Float, CultureInfo.InvariantCulture, out var longitude))
                    clinicas = clinicas.OrderBy(c => Math.Pow((double)c["latitude"] - latitude, 2) + Math.Pow((double)c["longitude"] - longitude, 2));
                var lista = clinicas.ToList();
                return lista.Count == 0 ? Ok("", "Busca sem resultados.") : Ok(Copias(lista));
            });
        }

        /// <summary>Clinics with a dentist of the specialty (all when 0).</summary>
        internal static IEnumerable<JsonObject> Clinicas(Api api, int especialidade) =>
            api.Itens("clinicas").Where(c => c["funcionarios"].AsArray().Any(f => Atende(api, f, especialidade)));

        /// <summary>Cities of a UF; with a specialty, only those with a clinic of it.</summary>
        internal static IEnumerable<JsonObject> Cidades(Api api, int uf, int especialidade) =>
            api.Itens("municipios").Where(m => I(m["ufId"]) == uf && (especialidade == 0 || Clinicas(api, especialidade).Any(c => I(c["municipioId"]) == I(m["Id"]))));

        /// <summary>Districts of a city; with a specialty, only those with a clinic of it.</summary>
        internal static IEnumerable<JsonObject> Bairros(Api api, int municipio, int especialidade) =>
            api.Itens("bairros").Where(b => I(b["municipioId"]) == municipio && (especialidade == 0 || Clinicas(api, especialidade).Any(c => I(c["bairroId"]) == I(b["Id"]))));

        internal static JsonNode Funcionario(JsonObject clinica, int id) => clinica["funcionarios"].AsArray().First(f => I(f["cd_funcionario"]) == id);

        /// <summary>Whether the dentist's specialties (a comma list of names) hold the specialty (any when 0).</summary>
        internal static bool Atende(Api api, JsonNode funcionario, int especialidade) =>
            especialidade == 0 || T(funcionario["especialidades"]).Split(',').Select(e => e.Trim()).Contains(T(api.Item("especialidades", "id", especialidade)?["nome"]));

        private static bool Igual(JsonNode campo, int filtro) => filtro == 0 || I(campo) == filtro;

        private static bool Contem(string texto, string procurado) =>
            string.IsNullOrEmpty(procurado) || Utils.removerAcentos(texto).Contains(Utils.removerAcentos(procurado.Trim()), StringComparison.OrdinalIgnoreCase);
    }
}
