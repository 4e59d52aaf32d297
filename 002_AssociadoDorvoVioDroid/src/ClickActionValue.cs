// The start (Android head stand-in): where the head keeps the click action of a push notification.
using IxvoZa.Core;

namespace Associado.DorvoVio.Droid
{
    /// <summary>
    /// IClickActionValue of the stand-in phone: the click action of the last push received, kept
    /// until the app takes it.
    /// </summary>
    public class ClickActionValue : IClickActionValue
    {
        private string valor;

        public void Set(string value) => valor = value;

        public string Get()
        {
            var atual = valor;
            valor = null;
            return atual;
        }

        public string Peek() => valor;
    }
}
