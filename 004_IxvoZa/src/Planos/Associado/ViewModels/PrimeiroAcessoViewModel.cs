/*
 * Handles the first-access form, where the user enters a CPF, full name and birth date. The
 * Continuar command validates these fields and asks the authentication API to validate the user.
 * On success it opens the contact-update page with the dependent that was returned. Each property
 * raises a change notification so the form can bind both ways. The processing box is shown at the
 * start and hidden in finally, including after validation alerts.
 */
using System;

using IxvoZa.Associado.ViewModels;
using IxvoZa.Core.Models;
using IxvoZa.Associado.Apis;
using Xamarin.Forms;
using IxvoZa.Planos.Associado.Pages;

namespace IxvoZa.Planos.Associado.ViewModels
{
    public class PrimeiroAcessoViewModel : PageViewModel
    {
        private string cpf;
        private string nomeCompleto;
        private string dataNascimento;

        public string Cpf
        {
            get => cpf;

            set
            {
                cpf = value;
                OnPropertyChanged(nameof(Cpf));
            }
        }

        public string NomeCompleto
        {
            get => nomeCompleto;

            set
            {
                nomeCompleto = value;
                OnPropertyChanged(nameof(NomeCompleto));
            }
        }

        public string DataNascimento
        {
            get => dataNascimento;

            set
            {
                dataNascimento = value;
                OnPropertyChanged(nameof(DataNascimento));
            }
        }

        public Command Continuar { get; set; }

        public PrimeiroAcessoViewModel()
        {
            Continuar = new Command(OnComando);
        }

        public virtual async void OnComando()
        {
            try
            {               
                ExibirCaixaProcessamento();

                // Valida os dados do formulário
                string cpfValidar = !String.IsNullOrEmpty(cpf) ? cpf.Replace(".", "").Replace("-", "") : "";

                DateTime dataNasc;
                // The date is parsed with Brazilian culture, so "05/03/1990" means 5 March, not
                // May 3. A failed parse is reported only after the CPF and name checks.
                bool dataInformada = DateTime.TryParse(dataNascimento, new System.Globalization.CultureInfo("pt-BR"), System.Globalization.DateTimeStyles.None, out dataNasc);

                if (String.IsNullOrWhiteSpace(cpfValidar) || cpfValidar.Length < 11)
                {
                    await pagina.DisplayAlert("", "O Campo 'CPF' deve ser preenchido corretamente.", "Ok");
                    return;
                }

                if (String.IsNullOrEmpty(nomeCompleto))
                {
                    await pagina.DisplayAlert("", "O Campo 'Nome completo' deve ser preenchido.", "Ok");
                    return;
                }

                if (!dataInformada)
                {
                    await pagina.DisplayAlert("", "O Campo 'Data de nascimento' deve ser preenchido corretamente.", "Ok");
                    return;
                }

                // Rejects dates that parse but have implausible years, for example "01/01/1800".
                if (dataNasc.Year <= 1800)
                {
                    await pagina.DisplayAlert("", "A 'Data de nascimento' está inválida", "Ok");
                    return;
                }

                APIAutenticacao api = new APIAutenticacao();
                // The API receives the CPF as typed, with separators, not the stripped cpfValidar.
                Dependente dependente = await api.validarUsuario(cpf, dataNasc, nomeCompleto, true, "");
                if (dependente != null)
                    dependente.cpf = cpf;

                // Both the id and the holder code must be positive. A null result or zero values
                // show the generic failure alert.
                if (dependente != null && dependente.id > 0 && dependente.cdAssociadoTitular > 0)
                {
                    await pagina.Navigation.PushAsync(new PagAtualizarContatoPrimeiroAcesso(dependente));
                }
                else
                {
                    await pagina.DisplayAlert("", "Falha ao validar os dados do usuário.", "Ok");
                }
            }
            catch (Exception ex)
            {
                await pagina.DisplayAlert("", ex.Message, "Ok");
            }
            finally
            {
                OcultarCaixaProcessamento();
            }
        }
    }
}
