/*
 * Adds a predicate that tests whether a configuration menu item's Tipo is exactly this page's
 * runtime type.
 */
using System;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using IxvoZa.Core;
using IxvoZa.Core.Configuracao;
using Messier16.Forms.Controls;

namespace IxvoZa.Associado.Pages
{
  public partial class PagPinssInformacoes : ContentPage
  {
    #region LINQ
    private Boolean EhMenuDestaPagina(IxvoZa.Core.Configuracao.MenuItem obj)
    {
      // Exact type equality: an item whose Tipo is a base class of this page does not match.
      return obj.Tipo == this.GetType();
    }
    #endregion
  }
}
