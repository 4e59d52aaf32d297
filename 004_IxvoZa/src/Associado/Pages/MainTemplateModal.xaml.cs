/*
 * Reusable modal frame whose body and footer slots are filled by the caller, with a button handler
 * that closes the modal.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace IxvoZa.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainTemplateModal : ContentView
    {
        public MainTemplateModal()
        {
            InitializeComponent();
        }
        public View Body
        {
            // Reads and replaces the slot's single child, so assigning a new view discards the
            // previous one.
            get { return BodyContent.Content; }
            set { BodyContent.Content = value; }
        }
        public View Footer
        {
            get { return FooterContent.Content; }
            set { FooterContent.Content = value; }
        }
        async void Button_Clicked(System.Object sender, System.EventArgs e)
        {
           // Closes whichever page is topmost on the modal stack of this view's navigation.
           await Navigation.PopModalAsync();
        }
    }
}
