/*
 * A Label with plain, non-bindable border color, border width, corner radius and padding
 * properties.
 */
using Xamarin.Forms;

namespace IxvoZa.Core.Controls
{
    public class OBROVANLabel : Label
    {
        public Color BorderColor { get; set; }
        public int BorderWidth { get; set; }
        public double CornerRadius { get; set; }
        public Thickness Padding { get; set; }
    }
}
