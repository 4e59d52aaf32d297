/*
 * Shows a modal list of cities from a view model built from the given ids; searching reloads the
 * list, and tapping a city passes it to ModalHandler subscribers, then closes the modal.
 */
using IxvoZa.Associado.ViewModels;
using IxvoZa.Core.Models;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Associado.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CidadePage : ContentPage
	{
		public event EventHandler ModalHandler;
		private readonly CidadeViewModel CidadeViewModel;
		public CidadePage(int ufId = -1, int especialidadeId = 0)
		{
			InitializeComponent();
			NavigationPage.SetBackButtonTitle(this, "");
			BindingContext = CidadeViewModel = new CidadeViewModel(ufId, especialidadeId);
			CidadeViewModel.pagina = this;
		}

		async void Cidade_Tapped(object sender, ItemTappedEventArgs e)
		{
			// Read the selection before clearing it, so the same row can be tapped again later.
			var item = (sender as ListView).SelectedItem as Cidade;
			(sender as ListView).SelectedItem = null;
			// The city travels as the event's sender, not in the event args.
			ModalHandler?.Invoke(item, EventArgs.Empty);
			await Navigation.PopModalAsync();
		}
		private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
		{
			var bar = (SearchBar)sender;
			// Reloads on every keystroke, using the bar's current text.
			CidadeViewModel.CarregaCidades(bar.Text);
		}
	}
}
