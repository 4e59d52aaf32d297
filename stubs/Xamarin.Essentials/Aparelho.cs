// Not part of the Xamarin.Essentials API: the hooks through which the phone stand-in (and the
// tests) join this platform side of Xamarin.Essentials to the stand-in phone.
using System;
using System.IO;
using System.Reflection;
using System.Threading;

namespace Xamarin.Essentials
{
    public static class Aparelho
    {
        /// <summary>
        /// Puts one line on the phone's screen (browser, launcher, dialer, e-mail, clipboard and
        /// share each show one). Default: the console.
        /// </summary>
        public static Action<string> AoMostrar { get; set; } = Console.WriteLine;

        /// <summary>
        /// Folder of the phone's stored data (the Preferences file). Default: the ASSOCIADO_DADOS
        /// environment variable, else a folder named after the program under the user's local
        /// application data.
        /// </summary>
        public static string PastaDeDados { get; set; } =
            Environment.GetEnvironmentVariable("ASSOCIADO_DADOS") is string pasta && pasta.Length > 0
                ? pasta
                : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    Assembly.GetEntryAssembly()?.GetName().Name ?? "Xamarin.Essentials.Celular");

        /// <summary>
        /// The SynchronizationContext of the phone's main thread: code runs on the main thread when
        /// it is the current one. Unset, no code counts as the main thread.
        /// </summary>
        public static SynchronizationContext ContextoPrincipal { get; set; }

        internal static void Mostrar(string linha) => AoMostrar?.Invoke(linha);
    }
}
