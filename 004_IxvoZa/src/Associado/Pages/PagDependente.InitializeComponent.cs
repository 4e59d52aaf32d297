/*
 * Builds the dependent page in code; both grids share one cell, so Versao1/Versao2 bindings pick
 * which shows.
 */
using Rg.Plugins.Popup.Services;
using IxvoZa.Associado.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Associado.Pages
{
    public partial class PagDependente : ContentPage
    {
        private void InitializeComponent()
        {
            Style Estilo(string chave) => (Style)Application.Current.Resources[chave];

            void AdicionarTitulo(Grid grid, int linha, int coluna, int colunas, string texto)
            {
                var label = new Label { Text = texto, Style = Estilo("listViewCellLabel") };
                Grid.SetRow(label, linha);
                Grid.SetColumn(label, coluna);
                if (colunas > 1)
                    Grid.SetColumnSpan(label, colunas);
                grid.Children.Add(label);
            }

            void AdicionarValor(Grid grid, int linha, int coluna, int colunas, string caminho)
            {
                var label = new Label { Style = Estilo("listViewCellLabelNegrito") };
                Grid.SetRow(label, linha);
                Grid.SetColumn(label, coluna);
                if (colunas > 1)
                    Grid.SetColumnSpan(label, colunas);
                label.SetBinding(Label.TextProperty, caminho);
                grid.Children.Add(label);
            }

            StackLayout CriarCampo(string titulo, string caminho)
            {
                var campo = new StackLayout { Orientation = StackOrientation.Vertical };
                campo.Children.Add(new Label { Text = titulo, FontAttributes = FontAttributes.Bold });
                var valor = new Label();
                valor.SetBinding(Label.TextProperty, caminho);
                campo.Children.Add(valor);
                return campo;
            }

            SetDynamicResource(NavigationPage.IconColorProperty, "navigationBarIconColor");
            Title = "Usuário";
            this.SetAppThemeColor(BackgroundColorProperty, Color.White, Color.White);
            BindingContext = new DependenteViewModel();

            ToolbarItems.Add(new ToolbarItem { Text = "Alterar", IconImageSource = "outline_edit_note_white_24" });
            ToolbarItems.Add(new ToolbarItem { Text = "Contatos", IconImageSource = "outline_settings_phone_white_24" });

            var gridVersao1 = new Grid { Padding = new Thickness(10), RowSpacing = 5 };
            gridVersao1.SetBinding(IsVisibleProperty, "Versao1");
            for (int i = 0; i < 18; i++)
                gridVersao1.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            gridVersao1.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            gridVersao1.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            AdicionarTitulo(gridVersao1, 0, 0, 2, "NOME");
            AdicionarValor(gridVersao1, 1, 0, 2, "Dependente.nome");
            AdicionarTitulo(gridVersao1, 2, 0, 1, "CPF");
            AdicionarValor(gridVersao1, 3, 0, 1, "Dependente.cpf");
            AdicionarTitulo(gridVersao1, 2, 1, 1, "PARENTESCO");
            AdicionarValor(gridVersao1, 3, 1, 1, "Dependente.parentesco");
            AdicionarTitulo(gridVersao1, 4, 0, 1, "CONTRATO");
            AdicionarValor(gridVersao1, 5, 0, 1, "Dependente.contrato");
            AdicionarTitulo(gridVersao1, 4, 1, 1, "TIPO DE CONTRATAÇÃO");
            AdicionarValor(gridVersao1, 5, 1, 1, "Dependente.tipoContratacao");
            AdicionarTitulo(gridVersao1, 6, 0, 1, "PLANO");
            AdicionarValor(gridVersao1, 7, 0, 1, "Dependente.plano");
            AdicionarTitulo(gridVersao1, 6, 1, 1, "SEGMENTAÇÃO");
            AdicionarValor(gridVersao1, 7, 1, 1, "Dependente.segmentacao");
            AdicionarTitulo(gridVersao1, 8, 0, 1, "DATA DE CONTRATAÇÃO");
            AdicionarValor(gridVersao1, 9, 0, 1, "Dependente.dataContratacao");
            AdicionarTitulo(gridVersao1, 8, 1, 1, "INÍCIO DE COBERTURA");
            AdicionarValor(gridVersao1, 9, 1, 1, "Dependente.dataInicioCobertura");
            AdicionarTitulo(gridVersao1, 10, 0, 2, "NOME DA MÃE");
            AdicionarValor(gridVersao1, 11, 0, 2, "Dependente.nomeMae");
            AdicionarTitulo(gridVersao1, 12, 0, 2, "DATA DE NASCIMENTO");
            AdicionarValor(gridVersao1, 13, 0, 2, "Dependente.nascimento");
            AdicionarTitulo(gridVersao1, 14, 0, 1, "CARTEIRA");
            AdicionarValor(gridVersao1, 15, 0, 1, "Dependente.carteira");
            AdicionarTitulo(gridVersao1, 14, 1, 1, "CNS");
            AdicionarValor(gridVersao1, 15, 1, 1, "Dependente.cns");
            AdicionarTitulo(gridVersao1, 16, 0, 1, "ABRANGÊNCIA");
            AdicionarValor(gridVersao1, 17, 0, 1, "Dependente.abrangencia");
            AdicionarTitulo(gridVersao1, 16, 1, 1, "SITUAÇÃO");
            AdicionarValor(gridVersao1, 17, 1, 1, "Dependente.situacao");

            var gridVersao2 = new Grid { Padding = new Thickness(10) };
            gridVersao2.SetBinding(IsVisibleProperty, "Versao2");
            for (int i = 0; i < 4; i++)
                gridVersao2.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            gridVersao2.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            gridVersao2.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var stackDados = new StackLayout { Orientation = StackOrientation.Vertical };
            Grid.SetRow(stackDados, 0);
            stackDados.Children.Add(CriarCampo("NOME", "Dependente.Nome"));
            stackDados.Children.Add(CriarCampo("DATA DE NASCIMENTO", "Dependente.DataNascimentoFormat"));
            stackDados.Children.Add(CriarCampo("NOME DA MÃE", "Dependente.NomeDaMae"));
            gridVersao2.Children.Add(stackDados);

            var stackEndereco = new StackLayout { Orientation = StackOrientation.Vertical };
            stackEndereco.SetBinding(IsVisibleProperty, "IsEndereco");
            Grid.SetRow(stackEndereco, 1);
            stackEndereco.Children.Add(CriarCampo("ENDEREÇO", "Dependente.EndLogradouro"));
            stackEndereco.Children.Add(CriarCampo("NÚMERO", "Dependente.EndNumero"));
            var campoComplemento = CriarCampo("COMPLEMENTO", "Dependente.EndComplemento");
            campoComplemento.SetBinding(IsVisibleProperty, "IsComplemento");
            stackEndereco.Children.Add(campoComplemento);
            var campoBairro = CriarCampo("BAIRRO", "Dependente.Bairro");
            Grid.SetColumn(campoBairro, 0);
            stackEndereco.Children.Add(campoBairro);
            stackEndereco.Children.Add(CriarCampo("CEP", "Dependente.CEP"));
            stackEndereco.Children.Add(CriarCampo("CIDADE", "Dependente.Cidade"));
            var campoUf = CriarCampo("UF", "Dependente.Uf");
            Grid.SetColumn(campoUf, 1);
            stackEndereco.Children.Add(campoUf);
            gridVersao2.Children.Add(stackEndereco);

            var stackContatos = new StackLayout { Orientation = StackOrientation.Vertical };
            Grid.SetRow(stackContatos, 4);
            stackContatos.SetBinding(IsVisibleProperty, "IsContatos");
            stackContatos.Children.Add(new Label { Text = "CONTATOS", FontAttributes = FontAttributes.Bold });

            var gridPrincipal = new Grid();
            var scroll = new ScrollView();

            var listaContatos = new ListView(ListViewCachingStrategy.RecycleElement);
            listaContatos.SetBinding(ListView.ItemsSourceProperty, "Dependente.Contatos");
            listaContatos.HasUnevenRows = true;
            Grid.SetRow(listaContatos, 1);
            listaContatos.ItemTemplate = CriarTemplateTelefone();
            listaContatos.Footer = new StackLayout { Orientation = StackOrientation.Horizontal };
            stackContatos.Children.Add(listaContatos);
            gridVersao2.Children.Add(stackContatos);

            gridPrincipal.Children.Add(gridVersao1);
            gridPrincipal.Children.Add(gridVersao2);
            scroll.Content = gridPrincipal;
            Content = scroll;
        }
    }
}
