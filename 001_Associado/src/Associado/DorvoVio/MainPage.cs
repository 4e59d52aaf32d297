/*
 * Content page whose constructor only loads its XAML-declared layout through InitializeComponent.
 */
using Xamarin.Forms;

namespace Associado.DorvoVio
{
	public partial class MainPage : ContentPage
	{
		public MainPage()
		{
			InitializeComponent();
		}
	}
}
