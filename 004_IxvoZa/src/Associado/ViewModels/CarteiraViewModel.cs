/*
 * Fetches a member card image for the given dependant and shows it rotated inside a web view.
 * Carteira calls APICarteira, saves the returned base64 image under the "carteira" preference key
 * and then calls CarregaImagem. CarregaImagem builds an HTML page that reads the image back from
 * that preference, so the save must happen before the build. Failures are shown in an alert and
 * the page is popped.
 */
using IxvoZa.Associado.Apis;
using IxvoZa.Core.Models;
using System;
using System.Collections.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace IxvoZa.Associado.ViewModels
{
    public class CarteiraViewModel : PageViewModel
    {
        public APICarteira APICarteira { get; set; }
        public Carteira carteira;
        public ObservableCollection<Image> ConvertedImage { get; set; }

        public HtmlWebViewSource SourceImg
        {
            get
            {
                return sourceImg;
            }
            set
            {
                sourceImg = value;
                OnPropertyChanged("SourceImg");
            }
        }

        public HtmlWebViewSource sourceImg { get; set; }

        public CarteiraViewModel()
        {
        }

        public virtual async void Carteira(int dependenteId)
        {
            try
            {
                ExibirCaixaProcessamento();

                APICarteira = new APICarteira();

                carteira = await APICarteira.Carteiras(dependenteId);

                // CarregaImagem embeds the value stored under this key, not its own argument,
                // which is why this write has to come first.
                Preferences.Set("carteira", carteira.ImageBase64);

                CarregaImagem(carteira.ImageBase64);                
            }
            catch (Exception ex)
            {
                await pagina.DisplayAlert("Erro", ex.Message, "Ok");
                await pagina.Navigation.PopAsync();
            }
            finally
            {
                OcultarCaixaProcessamento();
            }
        }
        public virtual void CarregaImagem(string carteira)
        {
            // Throws FormatException if the text is not valid base64; when called from Carteira,
            // that exception lands in its catch block.
            byte[] imageBytes = Convert.FromBase64String(carteira);

            string stylesheet = "";
            // Rotates the image by 90 degrees, with vendor-prefixed variants for older engines.
            stylesheet = @"
<style>
html,body {
    width:100%;
    height:100%;
 
}
img {  
    transform: rotate(90deg);
    -ms-transform: rotate(90deg);
    -moz-transform: rotate(90deg);
    -webkit-transform: rotate(90deg);
    -o-transform: rotate(90deg);
    /* 1923 * 587 
    margin: calc((1923px - 587px)/2) calc((587px - 2053px)/2);*/
}  
</style>";

            string styleOriginal = "";

            // On each platform, the script scales the image so that its rotated height fills the
            // viewport width, then sets margins to recentre it. For example, on Android with a
            // 600x200 image and a screen width of 400, the scale is 2, giving 400 high by 1200
            // wide, with margins of 400px vertically and -400px horizontally.
            if(Device.RuntimePlatform == Device.iOS)
            {
                styleOriginal = @"
<script>
function carregar() {
    var img = document.getElementById('imgCarteira');
    var imgAlturaOriginal = img.height ;//+ 60;
    var proporcao = (100 * window.innerWidth / imgAlturaOriginal)/100;
    var imgAltura = window.innerWidth ;//+ 60;
    var imgLargura = img.width * proporcao;
    img.style.height = imgAltura; 
    img.style.width = imgLargura;
    img.style.margin = ((imgLargura - (imgAltura + 20))/2).toString() + 'px ' + ((imgAltura - (imgLargura + 10))/2).toString() + 'px';    
    //img.style.margin = ((imgLargura - (imgAltura + 20))/2).toString() + 'px ' + ((imgAltura - (imgLargura + 130))/2).toString() + 'px';    
}
</script>
";
            }
            else if(Device.RuntimePlatform == Device.Android)
            {
                styleOriginal = @"
<script>
function carregar() {
    var img = document.getElementById('imgCarteira');
    var imgAlturaOriginal = img.height;
    var proporcao = (100 * window.screen.width / imgAlturaOriginal)/100;
    var imgAltura = window.screen.width;
    var imgLargura = img.width * proporcao;
    img.style.height = imgAltura; 
    img.style.width = imgLargura;
    img.style.margin = ((imgLargura - (imgAltura))/2).toString() + 'px ' + ((imgAltura - (imgLargura))/2).toString() + 'px';    
}
</script>
";
            }

            // The body's onload calls carregar once the image has loaded its natural size, and the
            // image is embedded as a PNG data URI taken from the preference.
            SourceImg = new HtmlWebViewSource { Html = "<html><head>" + stylesheet + styleOriginal + "</head><body onload='" + "carregar();" + "'>" + "<img id='imgCarteira' src='data:image/png;base64," + Preferences.Get("carteira", string.Empty) + "'/></body></html>" };
        }

    }
}
