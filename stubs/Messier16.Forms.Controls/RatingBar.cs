// Stand-in for Messier16.Forms.Controls.RatingBar (not served here): a row of MaxRating stars, the
// first Rating of them showing FilledImage and the rest Image. A tap on a star sets Rating to its
// position (two-way). Each star carries AutomationId "estrela N" so that a tap can name it.
// FillColor is kept only: with no renderer there is nothing to tint.
using Xamarin.Forms;

namespace Messier16.Forms.Controls
{
    public class RatingBar : StackLayout
    {
        public static readonly BindableProperty RatingProperty =
            BindableProperty.Create(nameof(Rating), typeof(int), typeof(RatingBar), 0, BindingMode.TwoWay,
                propertyChanged: (bindable, antigo, novo) => ((RatingBar)bindable).PintarEstrelas());

        public static readonly BindableProperty MaxRatingProperty =
            BindableProperty.Create(nameof(MaxRating), typeof(int), typeof(RatingBar), 5,
                propertyChanged: (bindable, antigo, novo) => ((RatingBar)bindable).CriarEstrelas());

        public static readonly BindableProperty FillColorProperty =
            BindableProperty.Create(nameof(FillColor), typeof(Color), typeof(RatingBar), Color.Default);

        public static readonly BindableProperty ImageProperty =
            BindableProperty.Create(nameof(Image), typeof(ImageSource), typeof(RatingBar),
                propertyChanged: (bindable, antigo, novo) => ((RatingBar)bindable).PintarEstrelas());

        public static readonly BindableProperty FilledImageProperty =
            BindableProperty.Create(nameof(FilledImage), typeof(ImageSource), typeof(RatingBar),
                propertyChanged: (bindable, antigo, novo) => ((RatingBar)bindable).PintarEstrelas());

        public RatingBar()
        {
            Orientation = StackOrientation.Horizontal;
            CriarEstrelas();
        }

        public int Rating
        {
            get => (int)GetValue(RatingProperty);
            set => SetValue(RatingProperty, value);
        }

        public int MaxRating
        {
            get => (int)GetValue(MaxRatingProperty);
            set => SetValue(MaxRatingProperty, value);
        }

        public Color FillColor
        {
            get => (Color)GetValue(FillColorProperty);
            set => SetValue(FillColorProperty, value);
        }

        public ImageSource Image
        {
            get => (ImageSource)GetValue(ImageProperty);
            set => SetValue(ImageProperty, value);
        }

        public ImageSource FilledImage
        {
            get => (ImageSource)GetValue(FilledImageProperty);
            set => SetValue(FilledImageProperty, value);
        }

        private void CriarEstrelas()
        {
            Children.Clear();
            for (var posicao = 1; posicao <= MaxRating; posicao++)
            {
                var nota = posicao;
                var estrela = new Image { AutomationId = $"estrela {nota}" };
                estrela.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => Rating = nota) });
                Children.Add(estrela);
            }
            PintarEstrelas();
        }

        private void PintarEstrelas()
        {
            for (var i = 0; i < Children.Count; i++)
                ((Image)Children[i]).Source = i < Rating ? FilledImage : Image;
        }
    }
}
