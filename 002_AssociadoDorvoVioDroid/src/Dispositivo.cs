// The start (Android head stand-in): the device's identity, as the Android head gives it to the app.
using System;
using IxvoZa.Core;
using Xamarin.Essentials;

namespace Associado.DorvoVio.Droid
{
    /// <summary>
    /// IDispositivo of the stand-in phone: its id is made once and kept, as a device's is.
    /// </summary>
    public class Dispositivo : IDispositivo
    {
        public string id
        {
            get
            {
                var id = Preferences.Get("idDispositivo", null);
                if (string.IsNullOrEmpty(id))
                {
                    id = Guid.NewGuid().ToString("N");
                    Preferences.Set("idDispositivo", id);
                }
                return id;
            }
        }

        public void FecharApp() => Environment.Exit(0);

        public bool VerificarGPS() => false;

        public void NotificarGPS() => Aparelho.AoMostrar("[gps] desligado");
    }
}
