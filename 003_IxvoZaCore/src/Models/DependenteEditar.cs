/*
 * Carries the editable fields of a dependent with a Token; DataNascimento and EndNumero are
 * nullable so they can be left unset.
 */
using System;
namespace IxvoZa.Core.Models
{
    public class DependenteEditar
    {
        public int Id { get; set; }
        public string Token { get; set; }
        public string NomeDependente { get; set; }
        public DateTime? DataNascimento { get; set; }
        public string NomeMaeDependente { get; set; }
        public string LogCep { get; set; }
        public int? EndNumero { get; set; }
        public string EndComplemento { get; set; }
    }
}
