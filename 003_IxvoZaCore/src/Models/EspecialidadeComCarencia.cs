/*
 * Pairs a specialty's id and name with its Carencia list and two display flags; ExibirDisponivel
 * starts true and ExibirEmCarencia starts false.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IxvoZa.Core.Models
{
    public class EspecialidadeComCarencia
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("nome")]
        public string Nome { get; set; }

        public List<Carencia> Carencias { get; set; }
        public bool ExibirEmCarencia { get; set; }
        public bool ExibirDisponivel { get; set; } = true;
    }
}
