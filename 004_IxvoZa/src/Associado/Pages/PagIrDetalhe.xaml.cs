/*
 * Builds a page whose view model comes from the BindingContext set in XAML, links the model back
 * to the page, then starts its PDF download for ano.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxvoZa.Associado.ViewModels;

namespace IxvoZa.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagIrDetalhe : ContentPage
    {

        public IrDetalheViewModel IrDetalheVielModel { get; set; }

        public PagIrDetalhe(int ano)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "");
            // Runs after InitializeComponent, which sets BindingContext; the cast throws if XAML
            // supplies another type.
            IrDetalheVielModel = (IrDetalheViewModel)BindingContext;
            IrDetalheVielModel.pagina = this;
            IrDetalheVielModel.DownloadPdfAsync(ano);
        }
    }
}
