/*
 * Lists the actions offered for a dependent, numbered 1 to 5, so 0 matches no action.
 */
using Newtonsoft.Json;
using IxvoZa.Core;
using IxvoZa.Core.Models;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace IxvoZa.Associado.Pages
{
    public enum AcoesDependente
    {
        CARTAO_VIRTUAL = 1,
        LISTA_NORMAL = 2,
        TOKEN_ATENDIMENTO = 3,
        COBERTURA = 4,
        FICHA_CLINICA = 5
    }
}
