// Stand-in for Xamarin.Essentials.Preferences on the phone stand-in: the values live in a JSON file
// under Aparelho.PastaDeDados, so that they outlive a restart as on a phone.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Only string and bool values, with no sharedName overloads, are offered here;
    /// Xamarin.Essentials' Preferences also stores int, long, double, float and DateTime values.
    /// </summary>
    public static class Preferences
    {
        private static readonly object trava = new object();

        private static string Arquivo => Path.Combine(Aparelho.PastaDeDados, "preferencias.json");

        public static bool ContainsKey(string key) => Ler().ContainsKey(key);

        public static void Remove(string key) => Alterar(valores => valores.Remove(key));

        public static void Clear() => Alterar(valores => valores.Clear());

        public static string Get(string key, string defaultValue) =>
            Ler().TryGetValue(key, out var valor) ? valor : defaultValue;

        public static bool Get(string key, bool defaultValue) =>
            Ler().TryGetValue(key, out var valor) && bool.TryParse(valor, out var logico) ? logico : defaultValue;

        /// <summary>
        /// A null value removes the key.
        /// </summary>
        public static void Set(string key, string value) => Alterar(valores =>
        {
            if (value == null)
                valores.Remove(key);
            else
                valores[key] = value;
        });

        public static void Set(string key, bool value) => Alterar(valores => valores[key] = value.ToString());

        private static Dictionary<string, string> Ler()
        {
            lock (trava)
            {
                if (!File.Exists(Arquivo))
                    return new Dictionary<string, string>();

                var configuracao = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };
                return JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(Arquivo), configuracao)
                    ?? new Dictionary<string, string>();
            }
        }

        private static void Alterar(Action<Dictionary<string, string>> alteracao)
        {
            lock (trava)
            {
                var valores = Ler();
                alteracao(valores);
                Directory.CreateDirectory(Aparelho.PastaDeDados);
                File.WriteAllText(Arquivo, JsonConvert.SerializeObject(valores, Formatting.Indented));
            }
        }
    }
}
