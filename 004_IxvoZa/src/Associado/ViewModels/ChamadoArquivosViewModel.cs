/*
 * Lets the user attach a photo to the Chamado held by this view model. The Incluir command runs
 * OnIncluir, which shows the processing box and asks through an action sheet for the camera or the
 * library. It reads the chosen image with Plugin.Media, turns its bytes into base64 and sends them
 * under a new GUID name to APIChamados.anexarArquivo. The returned message, or any exception
 * message, is shown in an alert that is routed to the main thread when needed. Chamado must be set
 * before the command runs, because its id is read.
 */
using IxvoZa.Core.Models;
using IxvoZa.Planos.Associado.Apis;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Plugin.Media;
using Plugin.Media.Abstractions;

namespace IxvoZa.Associado.ViewModels
{
    public class ChamadoArquivosViewModel : PageViewModel
    {
        //o que nao for binding nao precisa de private.

        private IxvoZa.Core.Models.Chamado m_chamado;
        /// <summary>
        /// Raises change notification so bound views pick up a newly assigned Chamado.
        /// </summary>
        public IxvoZa.Core.Models.Chamado Chamado { get { return m_chamado; } set { m_chamado = value; OnPropertyChanged(nameof(Chamado)); } }

        public ICommand Incluir { get; set; }


        /// <summary>
        /// Both constructors call this, so Incluir exists whichever way the view model is built.
        /// </summary>
        private void inicializador()
        {
            Incluir = new Command(OnIncluir);
        }

        public ChamadoArquivosViewModel()
        {
            inicializador();
        }

        /// <summary>
        /// OnIncluir shows its action sheet and alerts through pagina, which this overload hands to
        /// the base class.
        /// </summary>
        public ChamadoArquivosViewModel(ContentPage pagina) : base(pagina)
        {
            inicializador();
        }

        /// <summary>
        /// async void: every exception is caught here, and the finally hides the processing box on
        /// all paths, including a cancelled choice.
        /// </summary>
        public async void OnIncluir()
        {
            try
            {

                this.ExibirCaixaProcessamento();
                // Plugin.Media is initialized before TakePhotoAsync or PickPhotoAsync is used.
                await CrossMedia.Current.Initialize();
                MediaFile file = null;
                // Choosing the cancel button returns "Cancelar", which matches neither case, so
                // file stays null and nothing is uploaded.
                var opcoes = await pagina.DisplayActionSheet($"Selecionar foto a partir de:", "Cancelar", null, "Camera", "Biblioteca");
                switch (opcoes)
                {
                    case "Camera": // tirar foto
                        file = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions());

                        break;

                    case "Biblioteca": // galeria de fotos
                        // ConfigureAwait(false) lets the rest of the method resume off the UI
                        // thread, which is why the alerts below check MainThread.IsMainThread.
                        file = await CrossMedia.Current.PickPhotoAsync(new Plugin.Media.Abstractions.PickMediaOptions() { PhotoSize = PhotoSize.Full, CompressionQuality = 99 }).ConfigureAwait(false);

                        break;
                }

                // Also null when the user backs out of the camera or the picker.
                if (file != null)
                {
                    byte[] arrayFoto;
                    // The photo file and its stream are released once the bytes are read.
                    using (file)
                    using (Stream stream = file.GetStream())
                    using (var memoryStream = new MemoryStream())
                    {
                        stream.CopyTo(memoryStream);
                        arrayFoto = memoryStream.ToArray();
                    }

                    // Base64 grows the payload by about a third: a 3,000,000-byte photo becomes a
                    // 4,000,000-character string.
                    string base64 = System.Convert.ToBase64String(arrayFoto);

                    APIChamados apichamados = new IxvoZa.Planos.Associado.Apis.APIChamados();

                    // A fresh GUID string is used as the name on every upload, so two uploads of
                    // the same photo get different names.
                    var retorno = await apichamados.anexarArquivo(this.Chamado.id, Guid.NewGuid().ToString(), base64);

                    if (MainThread.IsMainThread)
                    {
                        await pagina.DisplayAlert("Sucesso", retorno.mensagem, "OK");
                    }
                    else
                    {
                        // The queued alert is not awaited, so the finally can hide the processing
                        // box before the alert is closed.
                        MainThread.BeginInvokeOnMainThread(async () =>
                        {
                            await pagina.DisplayAlert("Sucesso", retorno.mensagem, "OK");
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures from any step land here, including a null Chamado when its id is read.
                if (MainThread.IsMainThread)
                {
                    await pagina.DisplayAlert("Erro", ex.Message, "OK");
                }
                else
                {
                    MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        await pagina.DisplayAlert("Erro", ex.Message, "OK");
                    });
                }
            }
            finally
            {
                this.OcultarCaixaProcessamento();
            }
        }

        
    }
}
