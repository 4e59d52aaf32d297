/*
 * Builds the card page's layout in code, with each value and command bound by name to the page's
 * binding context. Two grids share the page's only row, one shown when PermiteCartaoRecorrente is
 * true and the other when MenuCartoesPadrao is true. Inside the first, two tabs fire commands, and
 * the bound visibility flags and colours switch between the device-saved list and the recurring
 * card. The helpers build a list in row 0 and an add-button strip in row 1 for each host grid.
 */
using IxvoZa.Associado.ViewModels;
using IxvoZa.Core.Models;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Associado.Pages
{
    public partial class PagCartoesUsuario : ContentPage
    {
        private Grid grdCartaoRecorrente;
        private Grid grdCartoes;

        private void InitializeComponent()
        {
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            SetDynamicResource(NavigationPage.IconColorProperty, "navigationBarIconColor");
            Title = "Cartões";
            this.SetAppThemeColor(BackgroundColorProperty, Color.White, Color.White);

            var grdPrincipal = new Grid();
            grdPrincipal.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            // Tabs and content shown when the recurring card is allowed
            var grdRecorrencia = new Grid();
            grdRecorrencia.SetBinding(IsVisibleProperty, "PermiteCartaoRecorrente");
            grdRecorrencia.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grdRecorrencia.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var grdAbas = new Grid
            {
                Margin = new Thickness(0, 17, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ColumnSpacing = 0
            };
            Grid.SetRow(grdAbas, 0);
            grdAbas.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
            grdAbas.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });

            var grdAbaDispositivo = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.Fill
            };
            Grid.SetColumn(grdAbaDispositivo, 0);
            var tapDispositivo = new TapGestureRecognizer();
            tapDispositivo.SetBinding(TapGestureRecognizer.CommandProperty, "ClickArmazenadosDispositivo");
            grdAbaDispositivo.GestureRecognizers.Add(tapDispositivo);

            var lblDispositivo = new Label
            {
                Text = "SALVOS NO DISPOSITIVO",
                FontSize = 11,
                Margin = new Thickness(2, 0, 0, 2),
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(lblDispositivo, 0);
            lblDispositivo.SetBinding(Label.TextColorProperty, "CorTextoArmazenadosDispositivo");
            lblDispositivo.SetBinding(Label.FontAttributesProperty, "FontAtributesArmazenadosDispositivo");
            grdAbaDispositivo.Children.Add(lblDispositivo);

            var linDispositivo = new Line
            {
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 4,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            linDispositivo.SetBinding(BackgroundColorProperty, "BackgroundColorLineArmazenadosDispositivo");
            Grid.SetRow(linDispositivo, 1);
            grdAbaDispositivo.Children.Add(linDispositivo);
            grdAbas.Children.Add(grdAbaDispositivo);

            var grdAbaRecorrente = new Grid
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumn(grdAbaRecorrente, 1);
            var tapRecorrente = new TapGestureRecognizer();
            tapRecorrente.SetBinding(TapGestureRecognizer.CommandProperty, "ClickRecorrente");
            grdAbaRecorrente.GestureRecognizers.Add(tapRecorrente);

            var lblRecorrente = new Label
            {
                Text = "RECORRENTE",
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 11,
                Margin = new Thickness(0, 0, 0, 2),
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(lblRecorrente, 0);
            lblRecorrente.SetBinding(Label.TextColorProperty, "CorTextoRecorrente");
            lblRecorrente.SetBinding(Label.FontAttributesProperty, "FontAtributesRecorrente");
            grdAbaRecorrente.Children.Add(lblRecorrente);

            var linRecorrente = new Line
            {
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 4,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            linRecorrente.SetBinding(BackgroundColorProperty, "BackgroundColorLineRecorrente");
            Grid.SetRow(linRecorrente, 1);
            grdAbaRecorrente.Children.Add(linRecorrente);
            grdAbas.Children.Add(grdAbaRecorrente);
            grdRecorrencia.Children.Add(grdAbas);

            // Cards saved on the device
            var grdArmazenados = new Grid();
            Grid.SetRow(grdArmazenados, 1);
            grdArmazenados.SetBinding(IsVisibleProperty, "IsVisibleArmazenadosDispositivo");
            grdArmazenados.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grdArmazenados.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grdArmazenados.Children.Add(CriarListaCartoes(CriarCelulaCartao));
            grdArmazenados.Children.Add(CriarGradeBotao("AddCartao"));
            grdRecorrencia.Children.Add(grdArmazenados);

            // Recurring card
            var grdRecorrente = new Grid();
            Grid.SetRow(grdRecorrente, 1);
            grdRecorrente.SetBinding(IsVisibleProperty, "IsVisibleRecorrente");

            grdCartaoRecorrente = new Grid
            {
                StyleId = "grdCartaoRecorrente",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            grdCartaoRecorrente.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grdCartaoRecorrente.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var grdDadosRecorrente = new Grid { Margin = new Thickness(15, 25, 15, 5) };
            Grid.SetRow(grdDadosRecorrente, 0);
            grdDadosRecorrente.SetBinding(IsVisibleProperty, "PossuiCartaoRecorrenteCadastrado");
            grdDadosRecorrente.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grdDadosRecorrente.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grdDadosRecorrente.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
            grdDadosRecorrente.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            grdDadosRecorrente.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(7, GridUnitType.Star) });
            grdDadosRecorrente.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var imgLogo = new Image
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 30,
                Margin = new Thickness(0, 0, 10, 0)
            };
            Grid.SetColumn(imgLogo, 0);
            Grid.SetRowSpan(imgLogo, 2);
            Grid.SetRow(imgLogo, 0);
            imgLogo.SetBinding(Image.SourceProperty, "CartaoRecorrente.cartao.ImagemLogo");
            grdDadosRecorrente.Children.Add(imgLogo);

            var lblNome = new Label { VerticalOptions = LayoutOptions.Center };
            Grid.SetRow(lblNome, 0);
            Grid.SetColumn(lblNome, 1);
            lblNome.SetBinding(Label.TextProperty, "CartaoRecorrente.cartao.Nome");
            lblNome.SetDynamicResource(StyleProperty, "listViewCellLabel");
            grdDadosRecorrente.Children.Add(lblNome);

            var lblTituloNumero = new Label
            {
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Center,
                Text = "NÚMERO DO CARTÃO:"
            };
            Grid.SetRow(lblTituloNumero, 2);
            Grid.SetColumn(lblTituloNumero, 1);
            grdDadosRecorrente.Children.Add(lblTituloNumero);

            var lblNumero = new Label { VerticalOptions = LayoutOptions.Center };
            Grid.SetRow(lblNumero, 1);
            Grid.SetColumn(lblNumero, 1);
            lblNumero.SetDynamicResource(StyleProperty, "listViewCellLabel");
            var spnNumero = new Span();
            spnNumero.SetBinding(Span.TextProperty, "CartaoRecorrente.cartao.NumeroOfuscado");
            var txtNumero = new FormattedString();
            txtNumero.Spans.Add(spnNumero);
            lblNumero.FormattedText = txtNumero;
            grdDadosRecorrente.Children.Add(lblNumero);

            var stkEditar = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(0, 0, 0, 10),
                Spacing = 0,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(stkEditar, 0);
            Grid.SetRowSpan(stkEditar, 2);
            Grid.SetColumn(stkEditar, 2);

            var btnEditar = new ImageButton
            {
                BackgroundColor = Color.Transparent,
                Source = "outline_edit_black_24",
                HeightRequest = 55,
                WidthRequest = 55
            };
            btnEditar.SetBinding(ImageButton.CommandProperty, "EditarCartaoRecorrente");
            stkEditar.Children.Add(btnEditar);

            var lblEditar = new Label
            {
                Text = "EDITAR",
                FontSize = 10,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Center
            };
            stkEditar.Children.Add(lblEditar);
            grdDadosRecorrente.Children.Add(stkEditar);

            var linSeparador = new Line
            {
                HorizontalOptions = LayoutOptions.Fill,
                BackgroundColor = Color.Black
            };
            Grid.SetColumnSpan(linSeparador, 3);
            Grid.SetRow(linSeparador, 2);
            grdDadosRecorrente.Children.Add(linSeparador);
            grdCartaoRecorrente.Children.Add(grdDadosRecorrente);

            var grdAddRecorrente = CriarGradeBotao("AddCartaoRecorrente");
            grdAddRecorrente.SetBinding(IsVisibleProperty, "IsVisibleBtnAddRecorrente");
            grdCartaoRecorrente.Children.Add(grdAddRecorrente);

            grdRecorrente.Children.Add(grdCartaoRecorrente);
            grdRecorrencia.Children.Add(grdRecorrente);
            grdPrincipal.Children.Add(grdRecorrencia);

            // Default card list
            grdCartoes = new Grid { StyleId = "grdCartoes" };
            grdCartoes.SetBinding(IsVisibleProperty, "MenuCartoesPadrao");
            grdCartoes.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grdCartoes.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grdCartoes.Children.Add(CriarListaCartoes(CriarCelulaCartao));
            grdCartoes.Children.Add(CriarGradeBotao("AddCartao"));
            grdPrincipal.Children.Add(grdCartoes);

            Content = grdPrincipal;
        }

        /// <summary>
        /// Each call builds a new CollectionView, because an element can only have one parent. The
        /// device tab and the default grid each get their own list, both bound to
        /// PagamentocartaoCredito.
        /// </summary>
        private static CollectionView CriarListaCartoes(Func<object> criarItem)
        {
            var lista = new CollectionView
            {
                Margin = new Thickness(15, 25, 15, 5),
                ItemTemplate = new DataTemplate(criarItem),
                Footer = new StackLayout()
            };
            Grid.SetRow(lista, 0);
            lista.SetBinding(ItemsView.ItemsSourceProperty, "PagamentocartaoCredito");
            return lista;
        }

        /// <summary>
        /// The 2:6:2 star columns centre the button at 60% of the width, so a width of 300 gives
        /// columns of 60, 180 and 60. The command name is passed in, so one strip serves both
        /// AddCartao and AddCartaoRecorrente.
        /// </summary>
        private static Grid CriarGradeBotao(string comando)
        {
            var grade = new Grid();
            Grid.SetRow(grade, 1);
            grade.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            grade.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(6, GridUnitType.Star) });
            grade.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });

            var botao = new Button
            {
                CornerRadius = 10,
                FontSize = 14,
                ImageSource = "baseline_add_white_24",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                TextTransform = TextTransform.None,
                Text = "Adicionar Cartão",
                TextColor = Color.White,
                Margin = new Thickness(0, 15, 0, 15),
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(botao, 1);
            botao.SetBinding(VisualElement.BackgroundColorProperty, "BackgroundColorBtn");
            botao.SetBinding(Button.CommandProperty, comando);
            grade.Children.Add(botao);
            return grade;
        }
    }
}
