// Stand-in for Xamarin.CommunityToolkit (not served here): maps the toolkit's XAML namespace
// (xmlns:xct) to the views and effects of this stand-in.
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://xamarin.com/schemas/2020/toolkit", "Xamarin.CommunityToolkit.UI.Views")]
[assembly: XmlnsDefinition("http://xamarin.com/schemas/2020/toolkit", "Xamarin.CommunityToolkit.Effects")]
