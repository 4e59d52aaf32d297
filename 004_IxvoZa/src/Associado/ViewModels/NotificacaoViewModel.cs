/*
 * Holds push notifications in the shared BaseApp.Notificacoes list and shows those that belong to
 * the signed-in member. Noticacao parses an incoming push and appends it to the shared list.
 * CarregaNotificacoes, which the constructor calls once, filters that list by the user's cpf and
 * publishes it newest first with bold unread items. A push added later appears only after
 * CarregaNotificacoes is called again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using IxvoZa.Core.Models;
using IxvoZa.Associado.Apis;
using IxvoZa.Planos.Associado.Apis;
using IxvoZa.Planos.Associado;


namespace IxvoZa.Associado.ViewModels
{
    public class NotificacaoViewModel : PageViewModel
    {
        bool isVisible { get; set; }
        public bool IsVisible
        {
            get
            {
                return isVisible;
            }
            set
            {
                isVisible = value;
                OnPropertyChanged("IsVisible");
            }
        }

        bool lblISVisible { get; set; }
        public bool LblISVisible
        {
            get
            {
                return lblISVisible;
            }
            set
            {
                lblISVisible = value;
                OnPropertyChanged("LblISVisible");
            }
        }

        ObservableCollection<Notificacao> notificacaos { get; set; }
        public ObservableCollection<Notificacao> Notificacaos
        {
            get
            {
                return notificacaos;
            }
            set
            {
                notificacaos = value;
                OnPropertyChanged("Notificacaos");
            }
        }


        public NotificacaoViewModel() : base()
        {
            CarregaNotificacoes();
        }
        public void CarregaNotificacoes()
        {
            // A null or empty shared list gives null, which hides the list. Otherwise only items
            // whose cpfCnpjUsuario equals the user's cpf are kept. With no user or no cpf this
            // gives an empty list.
            var listaNotificacoes = BaseApp.Notificacoes != null && BaseApp.Notificacoes.Count > 0 ? BaseApp.Notificacoes.Where(x => BaseApp.usuarioLogado?.cpf != null && BaseApp.usuarioLogado.cpf.Equals(x.cpfCnpjUsuario)).ToList() : null;
            if (listaNotificacoes != null)
            {
                IsVisible = true;
                // Notifications stored for others only: the "none for you" message.
                LblISVisible = listaNotificacoes.Count == 0;

                // Unread items are bold and read ones are normal. This is set on the shared items
                // themselves.
                listaNotificacoes.ForEach(item => { item.FontAttribute = item.Lida ? Xamarin.Forms.FontAttributes.None : Xamarin.Forms.FontAttributes.Bold; });

                // Sorted by DataCadastro, newest first.
                Notificacaos = new ObservableCollection<Notificacao>(listaNotificacoes.OrderByDescending(x => x.DataCadastro).ToList());
            }
            else
            {
                IsVisible = false;
            }
        }

        /// <summary>
        /// Records an incoming push for the signed-in CPF, with the click action the platform
        /// stored for it. The title must start with the numeric id before a dash, e.g.
        /// "17 - Reminder" gives Id 17 and Titulo "Reminder"; any other shape makes int.Parse throw.
        /// </summary>
        public void Noticacao(string body, string title)
        {
            var notificacoes = BaseApp.Notificacoes;

            // An existing list is appended to in place. A new list is created only when none
            // exists, and is stored back below.
            if (notificacoes == null)
                notificacoes = new List<Notificacao>();

            Notificacao obj = new Notificacao();


            obj.Id = int.Parse(title.Split('-')[0].Trim());
            // The title is cut at its first dash. For example, "17 - Pay-day" gives Id 17 and
            // Titulo "Pay-day".
            obj.Titulo = title.Substring(title.IndexOf('-') + 1).Trim();
            obj.Descricao = body;
            obj.cpfCnpjUsuario = BaseApp.usuarioLogado?.cpf;
            // When no IClickActionValue implementation is registered, clickActionValue stays null.
            obj.clickActionValue = DependencyService.Get<IxvoZa.Core.IClickActionValue>()?.Get();

            notificacoes.Add(obj);

            BaseApp.Notificacoes = notificacoes;
        }
    }
}
