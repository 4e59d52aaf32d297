// Stand-in for PanCardView.CarouselView (the PanCardView carousel, assembly OBROVANPanCardView, is not
// served here): shows one item of ItemsSource at a time through ItemTemplate (SelectedItem, else the
// first, which then becomes SelectedItem), with the controls the XAML places inside it drawn on top.
// Every SlideShowDuration milliseconds (when above zero) it moves to the next item, round the end.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using PanCardView.Controls;
using Xamarin.Forms;

namespace PanCardView
{
    /// <summary>
    /// No pan gesture is attached to this stub, so the shown item changes only through
    /// SelectedItem, Mover or the slide-show timer, unlike PanCardView, where swiping the carousel
    /// moves it to the next or previous item.
    /// </summary>
    public class CarouselView : Grid
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CarouselView),
                propertyChanged: (bindable, antigo, novo) => ((CarouselView)bindable).TrocarItens((IEnumerable)antigo, (IEnumerable)novo));

        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(CarouselView), null, BindingMode.TwoWay,
                propertyChanged: (bindable, antigo, novo) => ((CarouselView)bindable).ExibirAtual());

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(CarouselView),
                propertyChanged: (bindable, antigo, novo) => ((CarouselView)bindable).ExibirAtual(true));

        public static readonly BindableProperty SlideShowDurationProperty =
            BindableProperty.Create(nameof(SlideShowDuration), typeof(int), typeof(CarouselView), 0,
                propertyChanged: (bindable, antigo, novo) => ((CarouselView)bindable).IniciarApresentacao());

        private View vistaAtual;
        private object itemExibido;
        private bool apresentacaoAtiva;
        private bool jaEsteveNoApp;

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public int SlideShowDuration
        {
            get => (int)GetValue(SlideShowDurationProperty);
            set => SetValue(SlideShowDurationProperty, value);
        }

        /// <summary>
        /// Moves to the item passo places away (negative: back), round the ends.
        /// </summary>
        internal void Mover(int passo)
        {
            var itens = Itens();
            if (itens.Length == 0)
                return;

            var posicao = Array.IndexOf(itens, SelectedItem);
            SelectedItem = itens[((posicao + passo) % itens.Length + itens.Length) % itens.Length];
        }

        protected override void OnChildAdded(Element child)
        {
            base.OnChildAdded(child);
            if (child is IControleCarrossel controle)
                AtualizarControle(controle);
        }

        private object[] Itens() => ItemsSource?.Cast<object>().ToArray() ?? new object[0];

        private void TrocarItens(IEnumerable antigo, IEnumerable novo)
        {
            if (antigo is INotifyCollectionChanged antiga)
                antiga.CollectionChanged -= ItensMudaram;
            if (novo is INotifyCollectionChanged nova)
                nova.CollectionChanged += ItensMudaram;
            ExibirAtual();
        }

        private void ItensMudaram(object sender, NotifyCollectionChangedEventArgs e) => ExibirAtual();

        private void ExibirAtual(bool refazer = false)
        {
            var itens = Itens();
            if (!itens.Contains(SelectedItem))
            {
                // Setting SelectedItem comes back here with an item of the list.
                var primeiro = itens.FirstOrDefault();
                if (primeiro != null)
                {
                    SelectedItem = primeiro;
                    return;
                }
            }

            var item = itens.Contains(SelectedItem) ? SelectedItem : null;
            if (refazer || item != itemExibido || vistaAtual == null && item != null)
            {
                if (vistaAtual != null)
                    Children.Remove(vistaAtual);
                vistaAtual = item == null ? null : CriarVista(item);
                if (vistaAtual != null)
                    Children.Insert(0, vistaAtual);
                itemExibido = item;
            }

            foreach (var controle in Children.OfType<IControleCarrossel>())
                AtualizarControle(controle);
            IniciarApresentacao();
        }

        private View CriarVista(object item)
        {
            var modelo = ItemTemplate is DataTemplateSelector seletor ? seletor.SelectTemplate(item, this) : ItemTemplate;
            if (modelo?.CreateContent() is View vista)
            {
                vista.BindingContext = item;
                return vista;
            }
            return null;
        }

        private void AtualizarControle(IControleCarrossel controle)
        {
            var itens = Itens();
            controle.Atualizar(itens.Length, Array.IndexOf(itens, SelectedItem));
        }

        private void IniciarApresentacao()
        {
            if (apresentacaoAtiva || SlideShowDuration <= 0 || Itens().Length < 2)
                return;

            apresentacaoAtiva = true;
            Device.StartTimer(TimeSpan.FromMilliseconds(SlideShowDuration), () =>
            {
                // Stops once the page holding the carousel has left the app (popped or replaced).
                Element raiz = this;
                while (raiz.Parent != null)
                    raiz = raiz.Parent;
                jaEsteveNoApp |= raiz is Application;

                apresentacaoAtiva = SlideShowDuration > 0 && Itens().Length > 1 && (raiz is Application || !jaEsteveNoApp);
                if (apresentacaoAtiva)
                    Mover(1);
                return apresentacaoAtiva;
            });
        }
    }
}
