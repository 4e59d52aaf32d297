/*
 * A WebView subclass that adds a bindable string Uri property with a null default. Nothing in this
 * class loads that value into the view.
 */
using System;
using Xamarin.Forms;

namespace IxvoZa.Associado.ViewModels
{
    public class CustomWebView : WebView
    {
        /// <summary>
        /// Because the value lives in a BindableProperty, Uri can be set through data binding.
        /// </summary>
        public static readonly BindableProperty UriProperty = BindableProperty.Create(
        propertyName: "Uri",
        returnType: typeof(string),
        declaringType: typeof(CustomWebView),
        defaultValue: default(string));
        public string Uri
        {
            get { return (string)GetValue(UriProperty); }
            set { SetValue(UriProperty, value); }
        }
    }
}
