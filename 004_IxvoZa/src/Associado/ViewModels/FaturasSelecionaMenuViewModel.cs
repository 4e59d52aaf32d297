/*
 * Backs a two-button menu that pushes either the invoices page or the saved-cards page.
 * Configuration can replace either page: when pagFaturas or pagCartoesUsuario is set, that type is
 * created with Activator.CreateInstance, so it must be a Page with a public parameterless
 * constructor.
 */
using System;
using System.Windows.Input;
using IxvoZa.Associado.Pages;
using IxvoZa.Planos.Associado;
using Xamarin.Forms;

namespace IxvoZa.Associado.ViewModels
{
    public class FaturasSelecionaMenuViewModel : PageViewModel
    {
        public ICommand BtnFaturas { get; set; }
        public ICommand BtnCartoes { get; set; }
        /// <summary>
        /// Read from configuration once, when the view model is created.
        /// </summary>
        private string backgroundColorBtn = BaseApp.configuracoes.aplicacao.corPadrao;

        public string BackgroundColorBtn
        {
            get => backgroundColorBtn;
            set
            {
                backgroundColorBtn = value;
                OnPropertyChanged(nameof(BackgroundColorBtn));
            }
        }

        public FaturasSelecionaMenuViewModel()
        {

            BtnFaturas = new Command(OnExibeFaturas);
            BtnCartoes = new Command(OnExibeCartoes);
        }

        public async virtual void OnExibeFaturas()
        {
            // Each tap pushes a new page instance, so repeated taps stack duplicates.
            await pagina.Navigation.PushAsync(BaseApp.configuracoes.pagFaturas != null ? (Page)Activator.CreateInstance(BaseApp.configuracoes.pagFaturas) : new PagFaturas());
        }

        public async virtual void OnExibeCartoes()
        {
            await pagina.Navigation.PushAsync(BaseApp.configuracoes.pagCartoesUsuario != null ? (Page)Activator.CreateInstance(BaseApp.configuracoes.pagCartoesUsuario) : new PagCartoesUsuario());
        }
    }
}
