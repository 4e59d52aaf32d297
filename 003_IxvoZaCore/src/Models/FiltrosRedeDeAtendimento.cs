/*
 * Groups filter values: numeric ids for plan, specialty and location levels, their display names,
 * coordinates as strings, bairro lists and a date range. Unset ints stay 0 and unset lists stay
 * null. The two dates are non-nullable, so an unset range holds DateTime.MinValue rather than
 * null.
 */
using System;
using System.Collections.Generic;

namespace IxvoZa.Core.Models
{
    public class FiltrosRedeDeAtendimento
    { 
        public string Token { get; set; }
        public int Plano { get; set; }
        public string Dentista { get; set; }
        public string Fantasia { get; set; }
        public int Especialidade { get; set; }
        public int Uf { get; set; }
        public int Municipio { get; set; }
        public int RegiaoMunicipio { get; set; }
        public int Bairro { get; set; }
        public int CentroCusto { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public string NomeEspecialidade { get; set; }
        public string NomeUf { get; set; }
        public string NomeMunicipio { get; set; }
        public string NomeBairro { get; set; }
        public List<AgendaBairro> listaAgendaBairros { get; set; }
        public List<Bairro> listaBairros { get; set; }
        public DateTime dataInicial { get; set; }
        public DateTime dataFinal { get; set; }
    }
}
