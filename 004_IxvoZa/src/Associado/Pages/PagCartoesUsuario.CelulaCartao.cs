/*
 * Builds in code the view for one entry of the user's card list: a grid with the card logo, name
 * and masked number, edit and delete buttons, and a thin separator line. Every displayed value is
 * bound through the cell's binding context, whose cartao property supplies the card fields. The
 * two buttons take their binding context from grdCartoes instead, so their commands resolve there,
 * and each passes the cell's own context as the command parameter.
 */
using IxvoZa.Associado.ViewModels;
using IxvoZa.Core;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Associado.Pages
{
    public partial class PagCartoesUsuario : ContentPage
    {
        /// <summary>
        /// Creates a new tree of views on each call and keeps no state between calls, apart from
        /// the bindings to grdCartoes.
        /// </summary>
        private View CriarCelulaCartao()
        {
            var grdCartao = new Grid
            {
                Margin = new Thickness(0, 15, 0, 10)
            };
            // Rows 0 and 1 size to the name and number labels. Row 2 is fixed at one unit and
            // holds only the separator.
            grdCartao.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grdCartao.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grdCartao.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
            // After the auto-sized action column takes its width, the rest is split 2:6 between
            // logo and text. With 320 units left, the logo column gets 80 and the text column 240.
            grdCartao.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            grdCartao.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(6, GridUnitType.Star) });
            grdCartao.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var imgLogo = new Image
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                HeightRequest = 30,
                Margin = new Thickness(0, 0, 10, 0)
            };
            Grid.SetColumn(imgLogo, 0);
            // Spanning both text rows keeps the logo vertically centred against the name and
            // number together.
            Grid.SetRowSpan(imgLogo, 2);
            imgLogo.SetBinding(Image.SourceProperty, "cartao.ImagemLogo");
            grdCartao.Children.Add(imgLogo);

            var lblNome = new Label
            {
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(lblNome, 0);
            Grid.SetColumn(lblNome, 1);
            lblNome.SetBinding(Label.TextProperty, "cartao.Nome");
            // As a dynamic resource, the style is looked up by key in the resource tree and
            // reapplied if that resource is replaced.
            lblNome.SetDynamicResource(VisualElement.StyleProperty, "listViewCellLabel");
            grdCartao.Children.Add(lblNome);

            var lblNumero = new Label
            {
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(lblNumero, 1);
            Grid.SetColumn(lblNumero, 1);
            lblNumero.SetDynamicResource(VisualElement.StyleProperty, "listViewCellLabel");
            // The number goes through a single-span FormattedString, so the bound text lives in
            // the span rather than in the label's Text.
            var spnNumero = new Span();
            spnNumero.SetBinding(Span.TextProperty, "cartao.NumeroOfuscado");
            var textoNumero = new FormattedString();
            textoNumero.Spans.Add(spnNumero);
            lblNumero.FormattedText = textoNumero;
            grdCartao.Children.Add(lblNumero);

            var stkAcoes = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Start,
                Spacing = 0,
                Margin = new Thickness(0, 0, 0, 10)
            };
            // The stack sits in the auto column across both text rows, so that column is as wide
            // as the two button stacks side by side.
            Grid.SetRow(stkAcoes, 0);
            Grid.SetRowSpan(stkAcoes, 2);
            Grid.SetColumn(stkAcoes, 2);

            var stkExcluir = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0
            };

            var btnExcluir = new ImageButton
            {
                BackgroundColor = Color.Transparent,
                Source = "trash"
            };
            btnExcluir.SetBinding(ImageButton.CommandProperty, nameof(CartoesUsuarioViewModel.RemoveCartao));
            btnExcluir.HeightRequest = 55;
            btnExcluir.WidthRequest = 55;
            // Without this, the button's context would be the card entry, and the RemoveCartao
            // path would be looked up on the entry instead of on the context of grdCartoes.
            btnExcluir.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: grdCartoes));
            // Passes the cell's own context, the entry holding cartao, so the command receives the
            // card to act on.
            btnExcluir.SetBinding(ImageButton.CommandParameterProperty, new Binding("BindingContext", source: grdCartao));
            stkExcluir.Children.Add(btnExcluir);

            var lblExcluir = new Label
            {
                Text = "EXCLUIR",
                FontSize = 10,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Center
            };
            stkExcluir.Children.Add(lblExcluir);

            // Edit opens the card in PagEditarCartaoUsuario, bound the same way as the delete button.
            var btnEditar = new ImageButton { BackgroundColor = Color.Transparent, Source = "outline_edit_black_24", HeightRequest = 55, WidthRequest = 55 };
            btnEditar.SetBinding(ImageButton.CommandProperty, nameof(CartoesUsuarioViewModel.EditarCartao));
            btnEditar.SetBinding(BindableObject.BindingContextProperty, new Binding("BindingContext", source: grdCartoes));
            btnEditar.SetBinding(ImageButton.CommandParameterProperty, new Binding("BindingContext", source: grdCartao));
            var stkEditar = new StackLayout { Orientation = StackOrientation.Vertical, Spacing = 0 };
            stkEditar.Children.Add(btnEditar);
            stkEditar.Children.Add(new Label { Text = "EDITAR", FontSize = 10, FontAttributes = FontAttributes.Bold, HorizontalOptions = LayoutOptions.Center });

            // Edit is added first, so it appears to the left of delete.
            stkAcoes.Children.Add(stkEditar);
            stkAcoes.Children.Add(stkExcluir);
            grdCartao.Children.Add(stkAcoes);

            var linSeparador = new Xamarin.Forms.Shapes.Line
            {
                HorizontalOptions = LayoutOptions.Fill,
                BackgroundColor = Color.Black
            };
            // The line spans all three columns in the one-unit row, and its black background over
            // those bounds draws the divider under each card.
            Grid.SetColumnSpan(linSeparador, 3);
            Grid.SetRow(linSeparador, 2);
            grdCartao.Children.Add(linSeparador);

            return grdCartao;
        }
    }
}
