/*
 * Exposes the signed-in member's name and dependent code to the menu, read live from
 * BaseApp.usuarioLogado on every get. Codigo throws when codigoDependente has no value.
 */
using IxvoZa.Associado.Apis;
using IxvoZa.Associado.Pages;
using IxvoZa.Core;
using IxvoZa.Core.Extensions;
using IxvoZa.Core.Models;
using IxvoZa.Planos.Associado;
using Xamarin.Forms;
using Rg.Plugins.Popup.Services;

namespace IxvoZa.Associado.ViewModels
{
    public class MenuViewModel : PageViewModel
    {
        public string Nome
        {
            get
            {
                return BaseApp.usuarioLogado.nome;
            }
        }

        public int Codigo
        {
            get
            {
                return BaseApp.usuarioLogado.codigoDependente.Value;
            }
        }
    }

}
