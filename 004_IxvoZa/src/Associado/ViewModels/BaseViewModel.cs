/*
 * Shows and hides a busy overlay on the page this view model holds: a faint dark backdrop, plus a
 * small rounded dark box with a white spinner, added to the page's own layout. T selects the page
 * kind, and the page content is read only when T is exactly PopupPage or ContentPage.
 * ExibirCaixaProcessamento and OcultarCaixaProcessamento build the overlay on first use through
 * criarCaixaProcessamento, then switch EmProcessamento, the spinner and both boxes together on the
 * main thread.
 */
using System;
using System.ComponentModel;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace IxvoZa.Associado.ViewModels
{
    public class BaseViewModel<T> : INotifyPropertyChanged where T : class
    {
        /// <summary>
        /// Must be set before the first show or hide call; otherwise criarCaixaProcessamento
        /// throws.
        /// </summary>
        public T pagina { get; set; }
        /// <summary>
        /// Built together by criarCaixaProcessamento. A null caixaProcessamento means the overlay
        /// has not been built yet.
        /// </summary>
        private AbsoluteLayout caixaFundo, caixaProcessamento;
        private ActivityIndicator activityIndicator;
        public event PropertyChangedEventHandler PropertyChanged;
        private bool emProcessamento { get; set; }
        /// <summary>
        /// The setter raises PropertyChanged, so views bound to it can follow the busy state.
        /// </summary>
        public bool EmProcessamento
        {
            get
            {
                return emProcessamento;
            }
            set
            {
                emProcessamento = value;
                OnPropertyChanged(nameof(EmProcessamento));
            }
        }
        public BaseViewModel()
        {

        }

        /// <summary>
        /// Casts to T, so a non-null object of another type throws InvalidCastException here, while
        /// null passes and fails only when the overlay is built.
        /// </summary>
        public BaseViewModel(object pagina)
        {
            this.pagina = (T)pagina;
        }

        /// <summary>
        /// The page content must be a Layout&lt;View&gt;, or a ScrollView whose Content is a
        /// Layout&lt;View&gt;. With any other shape an as cast yields null and the Children access
        /// throws.
        /// </summary>
        private void criarCaixaProcessamento()
        {
            if (pagina == null)
                throw new Exception("Página não definida.");

            caixaFundo = new AbsoluteLayout()
            {
                BackgroundColor = Color.Black,
                Opacity = 0.2,
                IsEnabled = false
            };

            caixaProcessamento = new AbsoluteLayout()
            {
                HorizontalOptions = new LayoutOptions(LayoutAlignment.Center, true),
                VerticalOptions = new LayoutOptions(LayoutAlignment.Center, true),
            };

            var frameCaixaProcessamento = new Frame()
            {
                CornerRadius = 5,
                BackgroundColor = Color.Black,
                Opacity = 0.8
            };

            activityIndicator = new ActivityIndicator()
            {
                Margin = new Thickness(10),
                Color = Color.White,
                IsRunning = true
            };

            caixaProcessamento.Children.Add(frameCaixaProcessamento);
            caixaProcessamento.Children.Add(activityIndicator);

            View page_content = null;
            // The comparison is against the exact type argument, so a subclass used as T leaves
            // page_content null.
            if (typeof(T) == typeof(PopupPage))
            {
                
                page_content = (pagina as PopupPage).Content;
            }
            else if (typeof(T) == typeof(ContentPage))
            {
                page_content = (pagina as ContentPage).Content;
            }

            // The boxes are appended after the existing children, so they are drawn above them.
            if ((page_content) as ScrollView != null)
            {
                ((page_content as ScrollView).Content as Layout<View>).Children.Add(caixaFundo);
                ((page_content as ScrollView).Content as Layout<View>).Children.Add(caixaProcessamento);
            }
            else
            {
                (page_content as Layout<View>).Children.Add(caixaFundo);
                (page_content as Layout<View>).Children.Add(caixaProcessamento);
            }

            // With the All flag these values are proportional. Width and height 1 make the frame
            // fill caixaProcessamento, and with no space left over, X and Y of 1 resolve to the
            // origin.
            AbsoluteLayout.SetLayoutBounds(frameCaixaProcessamento,
                new Rectangle(1, 1, 1, 1));
            AbsoluteLayout.SetLayoutFlags(frameCaixaProcessamento,
                AbsoluteLayoutFlags.All);
        }

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// On the main thread the steps run at once. Otherwise they are queued with
        /// BeginInvokeOnMainThread and take effect after this method returns.
        /// </summary>
        public void ExibirCaixaProcessamento()
        {
            if (Xamarin.Essentials.MainThread.IsMainThread)
            {
                if (caixaProcessamento == null)
                    criarCaixaProcessamento();
                EmProcessamento = true;
                activityIndicator.IsRunning = true;
                caixaProcessamento.IsVisible = true;
                caixaFundo.IsVisible = true;
            }
            else
                Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(
                    () =>
                    {
                        if (caixaProcessamento == null)
                            criarCaixaProcessamento();
                        EmProcessamento = true;
                        activityIndicator.IsRunning = true;
                        caixaProcessamento.IsVisible = true;
                        caixaFundo.IsVisible = true;
                    }
                );
        }

        /// <summary>
        /// Hiding before any show still builds the boxes and inserts them, hidden, into the page.
        /// </summary>
        public void OcultarCaixaProcessamento()
        {
            if (Xamarin.Essentials.MainThread.IsMainThread)
            {
                if (caixaProcessamento == null)
                    criarCaixaProcessamento();
                EmProcessamento = false;
                activityIndicator.IsRunning = false;
                caixaProcessamento.IsVisible = false;
                caixaFundo.IsVisible = false;
            }
            else
                Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(
                    () =>
                    {
                        if (caixaProcessamento == null)
                            criarCaixaProcessamento();
                        EmProcessamento = false;
                        activityIndicator.IsRunning = false;
                        caixaProcessamento.IsVisible = false;
                        caixaFundo.IsVisible = false;
                    }
                );
        }
    }
}
