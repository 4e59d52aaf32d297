/*
 * Shows a count on a coloured box. Each bindable property's change callback writes the new value
 * straight into a private Label or BoxView, so setting Text or BoxColor in code or through a
 * binding updates what is drawn without any other wiring.
 */
using Xamarin.Forms;

namespace IxvoZa.Core.Controls
{
    /// <summary>
    /// A small coloured box with a count on it, such as the unread notifications.
    /// </summary>
    public class BadgeView : Grid
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(BadgeView), string.Empty,
                propertyChanged: (objeto, antigo, novo) => ((BadgeView)objeto).texto.Text = (string)novo);

        public static readonly BindableProperty BoxColorProperty =
            BindableProperty.Create(nameof(BoxColor), typeof(Color), typeof(BadgeView), Color.Default,
                propertyChanged: (objeto, antigo, novo) => ((BadgeView)objeto).caixa.Color = (Color)novo);

        private readonly BoxView caixa = new BoxView();
        private readonly Label texto = new Label
        {
            TextColor = Color.White,
            FontSize = 10,
            HorizontalTextAlignment = TextAlignment.Center,
            VerticalTextAlignment = TextAlignment.Center
        };

        public BadgeView()
        {
            // The box is added before the label so that, sharing the grid's single cell, the text
            // is drawn on top of it.
            Children.Add(caixa);
            Children.Add(texto);
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public Color BoxColor
        {
            get { return (Color)GetValue(BoxColorProperty); }
            set { SetValue(BoxColorProperty, value); }
        }
    }
}
