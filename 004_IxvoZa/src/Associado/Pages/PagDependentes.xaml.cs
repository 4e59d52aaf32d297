/*
 * Lists dependents and opens a per-dependent page chosen by the action passed in. The constructor
 * sets the title, reads the view model from the XAML binding context, gives it this page and the
 * action, and queues the load. Selecting a row pushes the matching page, shows any failure in an
 * alert and then clears the selection.
 */
using System;
using IxvoZa.Core.Models;
using IxvoZa.Associado.ViewModels;
using Plugin.Media.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Associado.Pages
{
    [XamlCompilation( XamlCompilationOptions.Compile )]
    public partial class PagDependentes : ContentPage
    {
        private DependentesViewModel dependentesViewModel;
        private AcoesDependente acao;

        public PagDependentes( AcoesDependente acao )
        {
            InitializeComponent();
            // An empty string hides the label on the back button of pages pushed on top of this
            // one.
            NavigationPage.SetBackButtonTitle( this, "" );
            this.acao = acao;

            // Actions other than these two leave the Title as the XAML set it.
            if (acao == AcoesDependente.TOKEN_ATENDIMENTO)
                Title = "Token de Atendimento";
            else if ( acao == AcoesDependente.COBERTURA)
                Title = "Cobertura";

            // Read after InitializeComponent so the XAML-assigned context exists; the cast throws
            // if it is another type.
            dependentesViewModel = ( DependentesViewModel ) BindingContext;
            dependentesViewModel.pagina = this;
            dependentesViewModel.Acao = acao;
            // Queued on the main thread, so the caller has pushed this page before the load can
            // replace it in the stack: a fast answer would otherwise find no stack to insert into.
            Device.BeginInvokeOnMainThread(dependentesViewModel.OnCarregarItens);

        }

        async void ListView_ItemSelected( object sender, SelectedItemChangedEventArgs e )
        {
            // Clearing the selection in the finally block raises this event again with null, and
            // this check ignores that second call.
            if ( e.SelectedItem != null )
            {
                try
                {
                    Dependente dep = ( Dependente ) e.SelectedItem;
                    // pega o tipo de ação, e faz o tratamento
                    switch ( acao )
                    {
                        case AcoesDependente.CARTAO_VIRTUAL:
                            PagCarteira pagCarteira = new PagCarteira( dep.id );
                            await Navigation.PushAsync( pagCarteira );
                            break;
                        case AcoesDependente.LISTA_NORMAL:
                            await Navigation.PushAsync( new PagDependente( dep, true ) );
                            break;

                        case AcoesDependente.TOKEN_ATENDIMENTO:
                            await Navigation.PushAsync( new PagTokenAtendimento( dep.id ) );
                            break;

                        case AcoesDependente.COBERTURA:                            
                            await Navigation.PushAsync( new Planos.Associado.Pages.PagCobertura( dep ) );                            
                            break;

                        case AcoesDependente.FICHA_CLINICA:
                            await Navigation.PushAsync( new PagFichaClinica( dep.id ) );
                            break;
                    }
                }
                catch ( Exception ex )
                {
                    // A failed cast or push is reported in an alert rather than escaping the async
                    // void handler.
                    await DisplayAlert( "Erro", ex.Message, "OK" );
                }
                finally
                {
                    ( ( ListView ) sender ).SelectedItem = null;
                }
            }
        }
    }
}
