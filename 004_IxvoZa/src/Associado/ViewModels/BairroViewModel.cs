/*
 * Loads the neighbourhoods of one city for a selection list and filters them locally.
 * CarregaBairros with a blank name calls APIBairro for CidadeId and keeps the result in
 * BairrosOriginal. With a name it filters that stored list instead of calling the API, so a full
 * load has to come first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using IxvoZa.Core.Models;
using Xamarin.Forms;
using IxvoZa.Associado.Apis;

namespace IxvoZa.Associado.ViewModels
{
    public class BairroViewModel : PageViewModel
    {
        /// <summary>
        ///  Lista original de bairros; necessário para realizar nossa própria busca de bairros.
        /// </summary>
        public List<Bairro> BairrosOriginal { get; set; }
        public int CidadeId { get; set; }

        public ObservableCollection<Bairro> bairroCollection;
        public ObservableCollection<Bairro> BairroCollection
        {
            get { return bairroCollection; }
            set
            {
                bairroCollection = value;
                OnPropertyChanged(nameof(BairroCollection));
            }
        }


        /// <summary>
        /// The default of -1 is passed to APIBairro unchanged inside the Cidade object.
        /// </summary>
        public BairroViewModel(int cidadeId = -1)
        {
            CidadeId = cidadeId;
        }

        public async void CarregaBairros(string nome = "")
        {
            try
            {
                ExibirCaixaProcessamento();

                APIBairro APIBairro = new APIBairro();
                Cidade Cidade = new Cidade { Id = CidadeId };

                var resultadoAPI = new List<Bairro>();
                if (!string.IsNullOrWhiteSpace(nome))
                {
                    // Case-insensitive substring match through ToUpper on both sides, so "cen"
                    // matches "Centro". The results are new Bairro objects that carry only Id and
                    // Nome.
                    resultadoAPI = BairrosOriginal.Where(x => x.Nome.ToUpper().Contains(nome.ToUpper())).Select(x => new Bairro()
                    {
                        Id = x.Id,
                        Nome = x.Nome
                    }).ToList();
                }
                else
                {
                    resultadoAPI = await APIBairro.Bairros(Cidade);
                    // Armazena lista original para futuras buscas
                    BairrosOriginal = resultadoAPI;
                }

                // The collection is replaced rather than modified, so the setter's notification
                // makes the bound list refresh.
                BairroCollection = new ObservableCollection<Bairro>(resultadoAPI);
            }
            catch (Exception)
            {
                // Any exception, from the API or from filtering, shows the same generic "system
                // unavailable" message.
                await pagina.DisplayAlert("", "Sistema indisponível, por favor tente mais tarde!", "Ok");
            }
            finally
            {
                OcultarCaixaProcessamento();
            }
        }
    }
}
