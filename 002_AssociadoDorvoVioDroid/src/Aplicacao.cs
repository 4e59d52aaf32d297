// The start (Android head stand-in): the app's own services on the stand-in phone.
using System;
using IxvoZa.Core;
using Xamarin.Essentials;

namespace Associado.DorvoVio.Droid
{
    /// <summary>
    /// IAplicacao of the stand-in phone: the version of this build, and the store's rating page
    /// shown on the screen, as the Android head opens it in the store app.
    /// </summary>
    public class Aplicacao : IAplicacao
    {
        public string versao => AppInfo.VersionString;

        public void ocultarTeclado()
        {
        }

        public void avaliarApp(string pacoteId) => Aparelho.AoMostrar("[loja] market://details?id=" + pacoteId);

        public bool validarUrl(string url) => Uri.IsWellFormedUriString(url, UriKind.Absolute);
    }
}
