/*
 * Keeps a busy overlay for a PopupPage: a faint dark backdrop and a centred rounded dark box with
 * a white spinner, placed in the popup's content. The constructor that takes a page builds the
 * overlay at once. The parameterless one defers it to the first show or hide call.
 * ExibirCaixaProcessamento and OcultarCaixaProcessamento set EmProcessamento, the spinner and both
 * boxes together on the main thread.
 */
using System;
using System.ComponentModel;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace IxvoZa.Associado.ViewModels
{
    public class PopupPageViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Must be non-null when the overlay is built; with the parameterless constructor, set it
        /// before the first show or hide.
        /// </summary>
        public PopupPage pagina { get; set; }
        /// <summary>
        /// A null caixaProcessamento means the overlay is not built yet.
        /// </summary>
        private AbsoluteLayout caixaFundo, caixaProcessamento;
        private ActivityIndicator activityIndicator;
        public event PropertyChangedEventHandler PropertyChanged;
        private bool emProcessamento { get; set; }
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
        public PopupPageViewModel()
        {

        }

        /// <summary>
        /// The page's content must already be in place here, because the overlay is inserted into
        /// it during construction. The spinner starts out visible and running until
        /// OcultarCaixaProcessamento is called.
        /// </summary>
        public PopupPageViewModel(PopupPage pagina)
        {
            this.pagina = pagina;
            criarCaixaProcessamento();
        }

        /// <summary>
        /// Needs pagina.Content to be a Layout&lt;View&gt;, or a ScrollView whose Content is one.
        /// Any other content makes an as cast return null and the Children call throw.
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

            // The boxes are appended after the existing children, so they are drawn over the
            // popup's views.
            if (pagina.Content as ScrollView != null)
            {
                ((pagina.Content as ScrollView).Content as Layout<View>).Children.Add(caixaFundo);
                ((pagina.Content as ScrollView).Content as Layout<View>).Children.Add(caixaProcessamento);
            }
            else
            {
                (pagina.Content as Layout<View>).Children.Add(caixaFundo);
                (pagina.Content as Layout<View>).Children.Add(caixaProcessamento);
            }

            // Proportional bounds: width and height 1 stretch the frame over all of
            // caixaProcessamento. X and Y of 1 then have no room to move it, so it stays at the
            // origin behind the spinner.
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
        /// If called off the main thread, the steps are queued with BeginInvokeOnMainThread and
        /// apply after this method returns.
        /// </summary>
        public void ExibirCaixaProcessamento()
        {
            if (Xamarin.Essentials.MainThread.IsMainThread)
            {
                // This null check only matters after the parameterless constructor, since the
                // other constructor has already built the overlay.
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
        /// Mirrors ExibirCaixaProcessamento with every flag set to false.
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
