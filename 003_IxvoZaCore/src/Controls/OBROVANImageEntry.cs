/*
 * Adds an image, its height, width and side, and a border radius to a plain Entry as bindable
 * properties. The control only stores these values for a renderer to read; nothing in this class
 * uses them itself.
 */
using Xamarin.Forms;

namespace IxvoZa.Core.Controls
{
    /// <summary>
    /// An entry with an image beside its text and rounded borders; a platform renderer draws them.
    /// </summary>
    public class OBROVANImageEntry : Entry
    {
        /// <summary>
        /// Defaults to an empty string, so no image is named until one is set.
        /// </summary>
        public static readonly BindableProperty ImageProperty =
            BindableProperty.Create(nameof(Image), typeof(string), typeof(OBROVANImageEntry), string.Empty);

        /// <summary>
        /// Height and width each default to 40, and any int is accepted.
        /// </summary>
        public static readonly BindableProperty ImageHeightProperty =
            BindableProperty.Create(nameof(ImageHeight), typeof(int), typeof(OBROVANImageEntry), 40);

        public static readonly BindableProperty ImageWidthProperty =
            BindableProperty.Create(nameof(ImageWidth), typeof(int), typeof(OBROVANImageEntry), 40);

        /// <summary>
        /// Starts on the Left member unless a value is set.
        /// </summary>
        public static readonly BindableProperty ImageAlignmentProperty =
            BindableProperty.Create(nameof(ImageAlignment), typeof(ImageAlignment), typeof(OBROVANImageEntry), ImageAlignment.Left);

        /// <summary>
        /// Defaults to 0, which gives square corners.
        /// </summary>
        public static readonly BindableProperty BorderRadiusProperty =
            BindableProperty.Create(nameof(BorderRadius), typeof(int), typeof(OBROVANImageEntry), 0);

        public string Image
        {
            get { return (string)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }

        public int ImageHeight
        {
            get { return (int)GetValue(ImageHeightProperty); }
            set { SetValue(ImageHeightProperty, value); }
        }

        public int ImageWidth
        {
            get { return (int)GetValue(ImageWidthProperty); }
            set { SetValue(ImageWidthProperty, value); }
        }

        public ImageAlignment ImageAlignment
        {
            get { return (ImageAlignment)GetValue(ImageAlignmentProperty); }
            set { SetValue(ImageAlignmentProperty, value); }
        }

        public int BorderRadius
        {
            get { return (int)GetValue(BorderRadiusProperty); }
            set { SetValue(BorderRadiusProperty, value); }
        }
    }
}
