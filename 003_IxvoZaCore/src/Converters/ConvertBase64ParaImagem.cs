/*
 * Converts base64 text bound to a view into an image source; null, non-string or empty values give
 * no image, and converting back throws.
 */
using System;
using System.Globalization;
using System.IO;
using Xamarin.Forms;

namespace IxvoZa.Core.Converters
{
    /// <summary>
    /// Turns a base64 image into an image source; no text gives no image.
    /// </summary>
    public class ConvertBase64ParaImagem : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var base64 = value as string;
            if (string.IsNullOrEmpty(base64))
                return null;
            // Text that is not valid base64 throws a FormatException here; decoding happens once,
            // and each stream the factory makes reads those same bytes.
            var bytes = System.Convert.FromBase64String(base64);
            return ImageSource.FromStream(() => new MemoryStream(bytes));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
