/*
 * A reusable layout view that places caller-supplied Body and Footer content into named slots from
 * its XAML and shows a row of social-network icons. The constructor builds the XAML, then
 * ConfiguraSociais reads the shared BaseApp.configuracoes.ConfigApp links and shows an icon only
 * when its link is non-empty. Each icon's tap handler opens the same configured link in the
 * browser and reports any failure in an alert.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxvoZa.Core;
using IxvoZa.Planos.Associado;

namespace IxvoZa.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainTemplate : ContentView
    {
        /// <summary>
        /// Forwards straight to the BodyContent slot in the XAML, so assigning it replaces whatever
        /// view that slot held.
        /// </summary>
        public View Body
        {
            get { return BodyContent.Content; }
            set { BodyContent.Content = value; }
        }

        public View Footer
        {
            get { return FooterContent.Content; }
            set { FooterContent.Content = value; }
        }

        /// <summary>
        /// The four flags below only store a value and raise PropertyChanged with the property name
        /// so bindings refresh; they do not drive the icon visibility set in ConfiguraSociais.
        /// </summary>
        bool linkedin;
        public bool Linkedin
        {
            set { linkedin = value; OnPropertyChanged("Linkedin"); }
            get { return linkedin; }
        }
        bool facebook;
        public bool Facebook
        {
            set { facebook = value; OnPropertyChanged("Facebook"); }
            get { return facebook; }
        }
        bool twitter;
        public bool Twitter
        {
            set { twitter = value; OnPropertyChanged("Twitter"); }
            get { return twitter; }
        }
        bool instagram;
        public bool Instagram
        {
            set { instagram = value; OnPropertyChanged("Instagram"); }
            get { return instagram; }
        }

        public MainTemplate()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because the icon fields it sets are created there;
            // BaseApp.configuracoes.ConfigApp must already be loaded at this point.
            ConfiguraSociais();
        }

        /// <summary>
        /// Visibility is computed once per call, so later changes to the configured links show up
        /// only if this is called again; null and empty links both hide the icon.
        /// </summary>
        public void ConfiguraSociais()
        {
            if (!String.IsNullOrEmpty(BaseApp.configuracoes.ConfigApp.linkedin))
            {
                imgLinkedin.IsVisible = true;
            }
            else
            {
                imgLinkedin.IsVisible = false;
            }

            if (!String.IsNullOrEmpty(BaseApp.configuracoes.ConfigApp.facebook))
            {
                imgFacebook.IsVisible = true;
            }
            else
            {
                imgFacebook.IsVisible = false;
            }

            if (!String.IsNullOrEmpty(BaseApp.configuracoes.ConfigApp.instagram))
            {
                imgInstagram.IsVisible = true;
            }
            else
            {
                imgInstagram.IsVisible = false;
            }

            if (!String.IsNullOrEmpty(BaseApp.configuracoes.ConfigApp.twitter))
            {
                imgTwitter.IsVisible = true;
            }
            else
            {
                imgTwitter.IsVisible = false;
            }
        }

        /// <summary>
        /// Because this is async void, an exception escaping here could not be observed by the
        /// caller; the catch keeps it inside. A null or empty link makes the Uri constructor throw,
        /// which ends in the alert.
        /// </summary>
        async void Facebook_TappedAsync(object sender, EventArgs e)
        {
            try
            {
                await Browser.OpenAsync(new Uri(BaseApp.configuracoes.ConfigApp.facebook), BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception ex)
            {
                // Uses the app's current main page to show the message, since this view is not
                // itself a page.
                await Application.Current.MainPage.DisplayAlert("Erro : ", ex.Message, "Ok");
            }
        }

        async void Linkedin_TappedAsync(object sender, EventArgs e)
        {
            try
            {
                await Browser.OpenAsync(new Uri(BaseApp.configuracoes.ConfigApp.linkedin), BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Erro : ", ex.Message, "Ok");
            }
        }

        async void Instagram_TappedAsync(object sender, EventArgs e)
        {
            try
            {
                await Browser.OpenAsync(new Uri(BaseApp.configuracoes.ConfigApp.instagram), BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Erro : ", ex.Message, "Ok");
            }
        }

        /// <summary>
        /// Same pattern as the Facebook handler, using the twitter link.
        /// </summary>
        async void Twitter_TappedAsync(object sender, EventArgs e)
        {
            try
            {
                await Browser.OpenAsync(new Uri(BaseApp.configuracoes.ConfigApp.twitter), BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Erro : ", ex.Message, "Ok");
            }
        }
    }
}
