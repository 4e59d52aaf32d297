// Stand-in for Xamarin.CommunityToolkit.UI.Views.Expander (not served here): a Header that stays
// shown and, below it while IsExpanded, the view made from ContentTemplate (made once, on the first
// expansion). A tap on the header toggles IsExpanded, which binds two-way.
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.UI.Views
{
    public class Expander : StackLayout
    {
        public static readonly BindableProperty IsExpandedProperty =
            BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(Expander), false, BindingMode.TwoWay,
                propertyChanged: (bindable, antigo, novo) => ((Expander)bindable).ExibirConteudo());

        public static readonly BindableProperty HeaderProperty =
            BindableProperty.Create(nameof(Header), typeof(View), typeof(Expander),
                propertyChanged: (bindable, antigo, novo) => ((Expander)bindable).TrocarCabecalho((View)antigo, (View)novo));

        public static readonly BindableProperty ContentTemplateProperty =
            BindableProperty.Create(nameof(ContentTemplate), typeof(DataTemplate), typeof(Expander),
                propertyChanged: (bindable, antigo, novo) => ((Expander)bindable).TrocarModelo());

        private readonly TapGestureRecognizer toqueCabecalho = new TapGestureRecognizer();
        private View conteudo;

        public Expander()
        {
            Spacing = 0;
            toqueCabecalho.Tapped += (sender, e) => IsExpanded = !IsExpanded;
        }

        public bool IsExpanded
        {
            get => (bool)GetValue(IsExpandedProperty);
            set => SetValue(IsExpandedProperty, value);
        }

        public View Header
        {
            get => (View)GetValue(HeaderProperty);
            set => SetValue(HeaderProperty, value);
        }

        public DataTemplate ContentTemplate
        {
            get => (DataTemplate)GetValue(ContentTemplateProperty);
            set => SetValue(ContentTemplateProperty, value);
        }

        /// <summary>
        /// The view made from ContentTemplate while expanded; null while collapsed.
        /// </summary>
        public View Content { get; private set; }

        private void TrocarCabecalho(View antigo, View novo)
        {
            if (antigo != null)
            {
                antigo.GestureRecognizers.Remove(toqueCabecalho);
                Children.Remove(antigo);
            }

            if (novo != null)
            {
                novo.GestureRecognizers.Add(toqueCabecalho);
                Children.Insert(0, novo);
            }
        }

        private void TrocarModelo()
        {
            if (conteudo != null)
                Children.Remove(conteudo);
            conteudo = null;
            ExibirConteudo();
        }

        private void ExibirConteudo()
        {
            if (IsExpanded && conteudo == null && ContentTemplate != null)
                conteudo = (View)ContentTemplate.CreateContent();

            if (conteudo == null)
                return;

            // The content is shown or hidden at once, with no expand or collapse animation, unlike
            // the toolkit's Expander, which animates.
            if (IsExpanded && !Children.Contains(conteudo))
                Children.Add(conteudo);
            else if (!IsExpanded)
                Children.Remove(conteudo);

            // Content only reflects the view made from ContentTemplate and cannot be set from
            // outside, unlike the toolkit, where Content is a bindable property that can be set
            // directly.
            Content = IsExpanded ? conteudo : null;
        }
    }
}
