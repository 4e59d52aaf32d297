using Xamarin.Forms;

namespace IxvoZa.Associado.Pages
{
    public partial class PagCartoesUsuario : ContentPage
    {
        /// <summary>
        /// Builds the card area entirely from bindings, so it only works once BindingContext
        /// exposes every property name used below; a misspelt or missing name fails silently and
        /// leaves that element at its default.
        /// </summary>
        private View CriarLayoutCartoes()
        {
            var tapArmazenados = new TapGestureRecognizer();
            tapArmazenados.SetBinding(TapGestureRecognizer.CommandProperty, "ClickArmazenadosDispositivo");

            var lblArmazenados = new Label { HorizontalTextAlignment = TextAlignment.Center };
            lblArmazenados.SetBinding(Label.TextColorProperty, "CorTextoArmazenadosDispositivo");
            lblArmazenados.SetBinding(Label.FontAttributesProperty, "FontAtributesArmazenadosDispositivo");

            var linhaArmazenados = new BoxView { HeightRequest = 2 };
            linhaArmazenados.SetBinding(VisualElement.BackgroundColorProperty, "BackgroundColorLineArmazenadosDispositivo");

            var abaArmazenados = new StackLayout { Children = { lblArmazenados, linhaArmazenados } };
            abaArmazenados.GestureRecognizers.Add(tapArmazenados);

            var tapRecorrente = new TapGestureRecognizer();
            tapRecorrente.SetBinding(TapGestureRecognizer.CommandProperty, "ClickRecorrente");

            var lblRecorrente = new Label { HorizontalTextAlignment = TextAlignment.Center };
            lblRecorrente.SetBinding(Label.TextColorProperty, "CorTextoRecorrente");
            lblRecorrente.SetBinding(Label.FontAttributesProperty, "FontAtributesRecorrente");

            var linhaRecorrente = new BoxView { HeightRequest = 2 };
            linhaRecorrente.SetBinding(VisualElement.BackgroundColorProperty, "BackgroundColorLineRecorrente");

            var abaRecorrente = new StackLayout { Children = { lblRecorrente, linhaRecorrente } };
            abaRecorrente.GestureRecognizers.Add(tapRecorrente);

            var grdAbas = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };
            // The whole tab strip is hidden when PermiteCartaoRecorrente is false, leaving only
            // whichever card panels their own visibility bindings show.
            grdAbas.SetBinding(VisualElement.IsVisibleProperty, "PermiteCartaoRecorrente");
            grdAbas.Children.Add(abaArmazenados, 0, 0);
            grdAbas.Children.Add(abaRecorrente, 1, 0);

            var lstArmazenados = new ListView { HasUnevenRows = true };
            // This list and lstCartoesPadrao bind to the same PagamentocartaoCredito collection,
            // so both panels always show the same saved cards.
            lstArmazenados.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "PagamentocartaoCredito");

            var btnAddArmazenado = new Button();
            btnAddArmazenado.SetBinding(VisualElement.BackgroundColorProperty, "BackgroundColorBtn");
            btnAddArmazenado.SetBinding(Button.CommandProperty, "AddCartao");

            // Row 0 is star-sized so the list takes the remaining height and the add button in the
            // Auto row stays at the bottom.
            lvtCartoes = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            // Visibility of the device-card panel and the recurring panel is driven by separate
            // properties; the view model must keep them exclusive or both panels appear together.
            lvtCartoes.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleArmazenadosDispositivo");
            lvtCartoes.Children.Add(lstArmazenados, 0, 0);
            lvtCartoes.Children.Add(btnAddArmazenado, 0, 1);

            var imgLogo = new Image { HeightRequest = 40 };
            // Dotted paths resolve through CartaoRecorrente and its cartao member; if either is
            // null the bound image and labels simply stay empty.
            imgLogo.SetBinding(Image.SourceProperty, "CartaoRecorrente.cartao.ImagemLogo");

            var lblNome = new Label();
            lblNome.SetBinding(Label.TextProperty, "CartaoRecorrente.cartao.Nome");

            var lblNumero = new Label();
            lblNumero.SetBinding(Label.TextProperty, "CartaoRecorrente.cartao.NumeroOfuscado");

            var tapEditarRecorrente = new TapGestureRecognizer();
            tapEditarRecorrente.SetBinding(TapGestureRecognizer.CommandProperty, "EditarCartaoRecorrente");

            var frmCartaoRecorrente = new Frame
            {
                Content = new StackLayout { Children = { imgLogo, lblNome, lblNumero } }
            };
            // The recurring card frame and btnAddRecorrente have independent visibility bindings
            // inside the same grid.
            frmCartaoRecorrente.SetBinding(VisualElement.IsVisibleProperty, "PossuiCartaoRecorrenteCadastrado");
            // Tapping anywhere on the frame, not just the labels, runs EditarCartaoRecorrente.
            frmCartaoRecorrente.GestureRecognizers.Add(tapEditarRecorrente);

            var btnAddRecorrente = new Button();
            btnAddRecorrente.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleBtnAddRecorrente");
            btnAddRecorrente.SetBinding(VisualElement.BackgroundColorProperty, "BackgroundColorBtn");
            btnAddRecorrente.SetBinding(Button.CommandProperty, "AddCartaoRecorrente");

            grdCartaoRecorrente = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            grdCartaoRecorrente.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleRecorrente");
            grdCartaoRecorrente.Children.Add(frmCartaoRecorrente, 0, 0);
            grdCartaoRecorrente.Children.Add(btnAddRecorrente, 0, 1);

            var lstCartoesPadrao = new ListView { HasUnevenRows = true };
            lstCartoesPadrao.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "PagamentocartaoCredito");

            var btnAddPadrao = new Button();
            btnAddPadrao.SetBinding(VisualElement.BackgroundColorProperty, "BackgroundColorBtn");
            btnAddPadrao.SetBinding(Button.CommandProperty, "AddCartao");

            var stkCartoesPadrao = new StackLayout { Children = { lstCartoesPadrao, btnAddPadrao } };
            // Shown through MenuCartoesPadrao rather than the tab properties, so this panel can
            // appear alongside the tabbed panels.
            stkCartoesPadrao.SetBinding(VisualElement.IsVisibleProperty, "MenuCartoesPadrao");

            // Order here is the vertical order on screen: tabs, device cards, recurring card, then
            // the default card list.
            return new StackLayout
            {
                Children = { grdAbas, lvtCartoes, grdCartaoRecorrente, stkCartoesPadrao }
            };
        }
    }
}
