/*
 * Fetches the list of utility files from the file API when the view model is created and exposes
 * it for binding. The constructor first sets an empty collection so the view has something to
 * bind, then starts BuscaArquivos without awaiting it. The collection is replaced only when the
 * API returns at least one file.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using IxvoZa.Associado.ViewModels;
using IxvoZa.Core.Models;

namespace IxvoZa.Planos.Associado.ViewModels
{
    public class DownloadArquivosViewModel : PageViewModel
    {

        public ObservableCollection<Arquivo> arquivosCollection { get; set; }

        public ObservableCollection<Arquivo> ArquivosCollection
        {
            get => arquivosCollection;
            set
            {
                arquivosCollection = value;

                OnPropertyChanged(nameof(ArquivosCollection));
            }
        }

        public DownloadArquivosViewModel()
        {
            ArquivosCollection = new ObservableCollection<Arquivo>();
            BuscaArquivos();
        }

        /// <summary>
        /// This is started from the constructor without being awaited, so the constructor returns
        /// before the files arrive. A null or empty result keeps the empty collection.
        /// </summary>
        public async void BuscaArquivos()
        {
            IxvoZa.Planos.Associado.Apis.APIArquivo apiArquivo = new IxvoZa.Planos.Associado.Apis.APIArquivo();
            List<Arquivo> arquivos = await apiArquivo.buscaArquivosUtilitarios();

            if (arquivos != null && arquivos.Count > 0)
            {
                ArquivosCollection = new ObservableCollection<Arquivo>(arquivos);
            }
        }
    }
}
