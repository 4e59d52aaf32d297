/*
 * Loads the logged-in user's dependent record from APIDependente, masks the name, CPF and
 * mother's-name fields when the app configuration asks for it, and publishes the result through
 * Dependente along with flags that show the address, contacts and complement sections. If no
 * record comes back, the app's main page is replaced with its starting page. The two commands push
 * the edit page and the contacts page, passing whatever Dependente holds at that moment. That
 * value is null until CarregaDadosDependente has finished, so the commands only carry data after a
 * load.
 */
using IxvoZa.Associado.Pages;
using IxvoZa.Core.Models;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;

namespace IxvoZa.Associado.ViewModels
{
    public class DependenteViewModel : PageViewModel
    {

        #region "Attributes"
        /// <summary>
        /// Backing store for Dependente. Only the public setter raises change notification, so
        /// writes must go through Dependente for bound views to refresh.
        /// </summary>
        private Dependente dependente { get; set; }

        public Dependente Dependente
        {
            get { return dependente; }
            set
            {
                dependente = value;
                OnPropertyChanged("Dependente");
            }
        }

        /// <summary>
        /// IsContatos, IsEndereco and IsComplemento are only ever set to true in this class, so
        /// reloading with different data never hides a section that an earlier load showed.
        /// </summary>
        private bool isContatos { get; set; }

        public bool IsContatos
        {
            get { return isContatos; }
            set
            {
                isContatos = value;
                OnPropertyChanged("IsContatos");
            }
        }

        private bool isEndereco { get; set; }

        public bool IsEndereco
        {
            get { return isEndereco; }
            set
            {
                isEndereco = value;
                OnPropertyChanged("IsEndereco");
            }
        }

        private bool isComplemento { get; set; }

        public bool IsComplemento
        {
            get { return isComplemento; }
            set
            {
                isComplemento = value;
                OnPropertyChanged("IsComplemento");
            }
        }

        private bool versao1 = false;
        public bool Versao1
        {
            get { return versao1; }
            set
            {
                versao1 = value;
                OnPropertyChanged("Versao1");
            }
        }

        private bool versao2 = false;
        public bool Versao2
        {
            get { return versao2; }
            set
            {
                versao2 = value;
                OnPropertyChanged("Versao2");
            }
        }
        #endregion
        #region "Encapsulation"
        public ICommand AlteraDependente { get; set; }
        #endregion


        public ICommand ContatosUsuario { get; set; }

        #region "Constructor"
        /// <summary>
        /// Each Command wraps an async void handler, and each handler catches its own exceptions,
        /// so a navigation failure appears as an alert and does not escape the command.
        /// </summary>
        public DependenteViewModel()
        {
            AlteraDependente = new Command(OnAlteraDependenteAsync);
            ContatosUsuario = new Command(OnContatosUsuarioAsync);
        }
        #endregion
        #region "Override"
        /// <summary>
        /// Opens the edit page for the currently loaded dependent and turns any navigation
        /// exception into an "Erro" alert on the inherited pagina.
        /// </summary>
        public virtual async void OnAlteraDependenteAsync()
        {
            try
            {
                await pagina.Navigation.PushAsync(new PagEditarDependente(Dependente));
            }
            catch (Exception ex)
            {
                await pagina.DisplayAlert("Erro", ex.Message, "OK");
            }

        }




        /// <summary>
        /// Opens the contacts page with the current Dependente, reporting failures the same way as
        /// the edit command.
        /// </summary>
        private async void OnContatosUsuarioAsync()
        {
            try
            {
                await pagina.Navigation.PushAsync(new Planos.Associado.Pages.PagContatosUsuario(Dependente));
            }
            catch (Exception ex)
            {
                await pagina.DisplayAlert("Erro", ex.Message, "OK");
            }

        }
        #endregion
        #region "Methods"
        /// <summary>
        /// Passing exibeCaixaProcessamento as false skips both the show and the hide of the
        /// processing box, so the two calls always stay paired.
        /// </summary>
        public virtual async void CarregaDadosDependente(bool exibeCaixaProcessamento=true)
        {
            try
            {
                if(exibeCaixaProcessamento)
                    ExibirCaixaProcessamento();


                Apis.APIDependente apiDependente = new Apis.APIDependente();
                Dependente dep = await apiDependente.BuscaDependente();

                // An empty or null Nome is treated as "not found". If dep itself is null, the
                // property access throws, and the catch below shows the exception message.
                if (!string.IsNullOrEmpty(dep.Nome))
                {
                    // Each masking flag is checked on its own, so any mix of name, CPF and
                    // mother's-name masking can apply. The name fields use 1 as the second
                    // argument and the CPF uses 2.
                    if(Planos.Associado.BaseApp.configuracoes.ConfigApp.MascaraNomeBeneficiarioAppAssociado)
                    {
                        dep.nome = Planos.Associado.BaseApp.LGPDMascaraDado(dep.nome, 1);
                        dep.Nome = Planos.Associado.BaseApp.LGPDMascaraDado(dep.Nome, 1);
                    }
                    if (Planos.Associado.BaseApp.configuracoes.ConfigApp.MascaraCpfBeneficiarioAppAssociado)
                    {
                        dep.cpf = Planos.Associado.BaseApp.LGPDMascaraDado(dep.cpf,2);
                    }
                    if (Planos.Associado.BaseApp.configuracoes.ConfigApp.MascaraNomeMaeBeneficiarioAppAssociado)
                    {
                        dep.nomeMae = Planos.Associado.BaseApp.LGPDMascaraDado(dep.nomeMae, 1);
                        dep.NomeDaMae = Planos.Associado.BaseApp.LGPDMascaraDado(dep.NomeDaMae, 1);
                    }
                    
                    Dependente = new Dependente();
                    // Assigning through the property raises OnPropertyChanged, so bound views show
                    // the masked record.
                    Dependente = dep;


                    // GetValueOrDefault turns a null kinship code into 0, which leaves the address
                    // hidden. The address is shown only when the code is exactly 1.
                    if (Planos.Associado.BaseApp.usuarioLogado.codigoGrauParentesco.GetValueOrDefault() == 1)
                    {
                        IsEndereco = true;
                    }

                    // A null Contatos list throws here and is reported by the catch block.
                    if (dep.Contatos.Count > 0)
                    {
                        IsContatos = true;
                    }

                    if (!string.IsNullOrEmpty(dep.EndComplemento))
                    {
                        IsComplemento = true;
                    }
                }
                else
                {
                    // After the alert is dismissed, the main page is replaced, which drops the
                    // current navigation stack. The replacement is either a master-detail page
                    // showing PagInicial or a plain navigation page showing PagPrincipal,
                    // depending on usarMasterPage.
                    await pagina.DisplayAlert("", "Dependente nao encontrado.", "Ok");
                    if (Planos.Associado.BaseApp.configuracoes.usarMasterPage)
                        Xamarin.Forms.Application.Current.MainPage = new Pages.PagMaster { Detail = new NavigationPage(new Pages.PagInicial()) };
                    else
                        Xamarin.Forms.Application.Current.MainPage = new Xamarin.Forms.NavigationPage(new Pages.PagPrincipal());

                }

            }
            catch (Exception ex)
            {
                await pagina.DisplayAlert("Erro", ex.Message, "Ok");

            }

            finally
            {
                if(exibeCaixaProcessamento)
                    OcultarCaixaProcessamento();

            }

        }

        #endregion

    }
}
