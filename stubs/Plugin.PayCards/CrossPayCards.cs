// Stand-in for Plugin.PayCards (the Pay.Cards card scanner, not served here). The stand-in phone has
// no camera to read a card with: ScanAsync asks the user, through a prompt on the current page, for
// what the camera sees on the card, its number, printed name and expiry in one answer separated by
// ";", and hands those back. Cancel, an empty answer or one without the three parts hands back
// nothing (null).
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Plugin.PayCards
{
    public static class CrossPayCards
    {
        public static PayCardsRecognizerService Current { get; } = new PayCardsRecognizerService();
    }

    public class PayCardsRecognizerService
    {
        public async Task<PayCard> ScanAsync()
        {
            var lido = await Application.Current.MainPage.DisplayPromptAsync("Digitalizar cartão", "Número; nome impresso; validade (MM/AA):");
            var partes = (lido ?? "").Split(';');
            if (partes.Length != 3)
                return null;

            return new PayCard { CardNumber = partes[0].Trim(), HolderName = partes[1].Trim(), ExpirationDate = partes[2].Trim() };
        }
    }

    /// <summary>
    /// What the scanner read on the card.
    /// </summary>
    public class PayCard
    {
        public string CardNumber { get; set; }

        public string HolderName { get; set; }

        public string ExpirationDate { get; set; }
    }
}
