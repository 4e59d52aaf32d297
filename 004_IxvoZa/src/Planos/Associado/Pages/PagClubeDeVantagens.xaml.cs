/*
 * Shows a web page at the given URL and uses the configured menu item title for this page type, if
 * one exists.
 */
using IxvoZa.Core.Configuracao;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Planos.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagClubeDeVantagens : ContentPage
    {
        public PagClubeDeVantagens(string urlClube)
        {
            InitializeComponent();

            // Any missing configuration level or unmatched item gives null, and GetType matches
            // the runtime type, so a subclass needs its own entry.
            var title = BaseApp.configuracoes?.aplicacao?.menu?.itens?.FirstOrDefault(obj => obj.Tipo == this.GetType())?.Titulo;
            // Keeps the title set in XAML when no non-empty title is found.
            if (!string.IsNullOrEmpty(title))
            {
                Title = title;
            }

            wbvClubeVantagens.Source = urlClube;
        }
    }
}
