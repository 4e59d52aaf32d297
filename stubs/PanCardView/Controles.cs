// Stand-in for the controls of PanCardView (assembly OBROVANPanCardView, not served here) that the
// XAML places inside a CarouselView: position dots and the arrows that move to the previous or next
// item when tapped. ToFadeDuration is kept only: this stand-in runs no animations.
using System.Linq;
using Xamarin.Forms;

namespace PanCardView.Controls
{
    /// <summary>
    /// A control drawn over the carousel that follows its position.
    /// </summary>
    internal interface IControleCarrossel
    {
        void Atualizar(int total, int posicao);
    }

    public class IndicatorsControl : Label, IControleCarrossel
    {
        public IndicatorsControl()
        {
            HorizontalOptions = LayoutOptions.Center;
            VerticalOptions = LayoutOptions.End;
        }

        void IControleCarrossel.Atualizar(int total, int posicao)
        {
            Text = string.Concat(Enumerable.Range(0, total).Select(i => i == posicao ? "●" : "○"));
            IsVisible = total > 1;
        }
    }

    public abstract class ControleSeta : Label, IControleCarrossel
    {
        public static readonly BindableProperty ToFadeDurationProperty =
            BindableProperty.Create(nameof(ToFadeDuration), typeof(int), typeof(ControleSeta), 0);

        protected ControleSeta(int passo, string seta)
        {
            Text = seta;
            FontSize = 24;
            VerticalOptions = LayoutOptions.Center;
            HorizontalOptions = passo < 0 ? LayoutOptions.Start : LayoutOptions.End;
            GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => (Parent as CarouselView)?.Mover(passo))
            });
        }

        public int ToFadeDuration
        {
            get => (int)GetValue(ToFadeDurationProperty);
            set => SetValue(ToFadeDurationProperty, value);
        }

        void IControleCarrossel.Atualizar(int total, int posicao) => IsVisible = total > 1;
    }

    public class LeftArrowControl : ControleSeta
    {
        public LeftArrowControl() : base(-1, "<")
        {
        }
    }

    public class RightArrowControl : ControleSeta
    {
        public RightArrowControl() : base(1, ">")
        {
        }
    }
}
