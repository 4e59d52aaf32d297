/*
 * An Entry with plain, non-bindable border color, border width and corner radius properties.
 */
using Xamarin.Forms;

namespace IxvoZa.Core.Controls
{
    public class OBROVANEntry : Entry
    {
        public Color BorderColor { get; set; }
        public int BorderWidth { get; set; }
        public double CornerRadius { get; set; }
    }
}
