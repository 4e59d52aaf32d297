/*
 * Builds a page in code whose whole area is a CustomWebView given a relative PDF file name, below
 * a top padding of 20 units.
 */
using IxvoZa.Associado.ViewModels;
using System;
using Xamarin.Forms;

namespace IxvoZa.Associado.Pages
{
    public class WebViewPageCS : ContentPage
    {
        public WebViewPageCS()
        {
            this.Padding = new Thickness(0, 20, 0, 0);
            Content = new StackLayout
            {
                Children = {
                    new CustomWebView
                    {
                        // The name is relative, so where it is loaded from depends on how
                        // CustomWebView handles its Uri.
                        Uri = "BookPreview2-Ch18-Rel0417.pdf",
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand
                    }
                }
            };
        }
    }
}
