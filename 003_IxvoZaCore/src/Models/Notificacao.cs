/*
 * Holds a notification for display, with Xamarin.Forms FontAttributes for styling and a read flag.
 * DataCadastro defaults to the local time at construction, and deserialization replaces it only
 * when the JSON supplies a value.
 */
using System;
using Xamarin.Forms;

namespace IxvoZa.Core.Models
{
    public class Notificacao
    {
        public int Id { get; set; }
        public string IdMensagem { get; set; }
        public string Titulo { get; set; }
        public string Descricao { get; set; }
        public FontAttributes FontAttribute { get; set; }
        public bool Lida { get; set; }
        public DateTime DataCadastro { get; set; } = DateTime.Now;
        public bool IsAlerta { get; set; }
        public string clickActionValue { get; set; }
        public string cpfCnpjUsuario { get; set; }
        public string dt_clickAction { get; set; }
    }
}
