/*
 * Keeps a busy overlay for a ContentPage: a faint dark backdrop and a centred rounded dark box
 * with a white spinner, added to the page's content. The overlay is built on the first call to
 * ExibirCaixaProcessamento or OcultarCaixaProcessamento. Each call then sets EmProcessamento, the
 * spinner and both boxes to the same on or off state, always on the main thread.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;

namespace IxvoZa.Associado.ViewModels 
{
    public class PageViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Must be assigned before the first show or hide, because building the overlay throws
        /// while it is null.
        /// </summary>
        public ContentPage pagina { get; set; }
        /// <summary>
        /// A null caixaProcessamento marks the overlay as not yet built. Both boxes stay attached
        /// to the page once created.
        /// </summary>
        private AbsoluteLayout caixaFundo, caixaProcessamento;
        private ActivityIndicator activityIndicator;
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Private auto-property used as the backing store for EmProcessamento.
        /// </summary>
        private bool emProcessamento { get; set; }
        /// <summary>
        /// Raises PropertyChanged on every set, even when the value does not change.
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
        public PageViewModel()
        {

        }

        public PageViewModel(ContentPage pagina)
        {
            this.pagina = pagina;
        }

        /// <summary>
        /// pagina.Content must be a Layout&lt;View&gt;, or a ScrollView wrapping one. Otherwise the
        /// as cast gives null and adding children throws.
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

            // The new boxes go last in the layout's Children, so they are drawn over the page's
            // existing views.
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

            // The proportional bounds of 1,1,1,1 give the frame the full size of
            // caixaProcessamento. This leaves no slack for X and Y, so the frame stays at the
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
        /// Off the main thread, the work is queued with BeginInvokeOnMainThread, so EmProcessamento
        /// may still be false right after this returns.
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
        /// Builds the overlay if it is missing, so a first call adds hidden boxes to the page.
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
