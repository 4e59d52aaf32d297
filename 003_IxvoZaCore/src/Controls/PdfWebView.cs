/*
 * A web view that adds a bindable string Uri, null by default and registered under the name "Uri"
 * on this type.
 */
using System;
using Xamarin.Forms;

namespace IxvoZa.Core.Controls
{
    public class PdfWebView : WebView
    {
        public static readonly BindableProperty UriProperty =
            BindableProperty.Create("Uri", typeof(string), typeof(PdfWebView), null);

        public string Uri
        {
            get { return (string)GetValue(UriProperty); }
            set { SetValue(UriProperty, value); }
        }
    }
}
