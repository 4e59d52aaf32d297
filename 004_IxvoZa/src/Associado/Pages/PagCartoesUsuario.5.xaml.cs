using System;
using Xamarin.Essentials;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using IxvoZa.Core.Services;
using IxvoZa.Core.Helpers;
using IxvoZa.Core.Models;

using IxvoZa.Associado.Controls;
using IxvoZa.Associado.ViewModels;
using IxvoZa.Associado.Models;

namespace IxvoZa.Associado.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagCartoesUsuario : ContentPage
    {
        public PagCartoesUsuario()
        {
            InitializeComponent();
            BindingContext = CartoesUsuarioViewModel.Instance;

            ExibirCampoNovoCartao.Clicked += AlterarExibeNovoCartao;
            CancelarNovoCartao.Clicked += AlterarExibeNovoCartao;

            // Paths are relative to each PagamentoCartaoCredito entry, reaching through its
            // cartao.
            ImagemCartao.SetBinding(Image.SourceProperty,
                $"{nameof(PagamentoCartaoCredito.cartao)}.{nameof(CartaoDeCredito.ImagemLogo)}");

            NomeCartao.SetBinding(Label.TextProperty,
                $"{nameof(PagamentoCartaoCredito.cartao)}.{nameof(CartaoDeCredito.Nome)}");

            NroCartao.SetBinding(Label.TextProperty,
                $"{nameof(PagamentoCartaoCredito.cartao)}.{nameof(CartaoDeCredito.NumeroOfuscado)}");

            // Explicit source, because this swipe item's context is a card entry, which has no
            // RemoveCartao; the command comes from the shared view model.
            swipeRemoverCartao.SetBinding(SwipeItem.CommandProperty,
                new Binding(nameof(CartoesUsuarioViewModel.RemoveCartao), source: CartoesUsuarioViewModel.Instance));
        }

        /// <summary>
        /// Shared by show and cancel: each click swaps which one is visible, the edit field or the
        /// card list.
        /// </summary>
        private void AlterarExibeNovoCartao(object sender, EventArgs e)
        {
            bool mostrarDataEdicao = CampoEdicaoCartao.IsVisible;

            CampoEdicaoCartao.IsVisible = !mostrarDataEdicao;
            ContemCartao.IsVisible = mostrarDataEdicao;
        }
    }
}
