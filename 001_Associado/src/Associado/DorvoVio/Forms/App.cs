/*
 * Xamarin.Forms application subclass whose constructor does nothing and sets no main page.
 */
using Xamarin.Forms;

namespace Associado.DorvoVio.Forms
{
    public partial class App : Application
    {
        public App()
        {
        }
    }
}
