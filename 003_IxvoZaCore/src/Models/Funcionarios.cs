/*
 * Represents a staff member with a comma-separated qualiss code list. Each exibirQualiss property
 * reports whether one fixed code appears in that list. The JsonIgnore star image sources and
 * exibeAvaliacao are never filled by deserialization, so other code sets them.
 */
using System;
using System.Linq;
using Newtonsoft.Json;

namespace IxvoZa.Core.Models
{
    public class Funcionarios
    {
        public int cd_funcionario { get; set; }
        public string especialidades { get; set; }
        public string nome { get; set; }
        public string qualiss { get; set; }
        public string mediaAvaliacao { get; set; }

        public bool exibirQualissA
        {
            get
            {
                // Split compares whole tokens, so "11" sets exibirQualissM but not exibirQualissE.
                // Spaces are kept: "1, 5" yields "1" and " 5", which leaves exibirQualissA false.
                // A null qualiss makes every flag false, and an empty one splits into a single
                // empty token, which is also false.
                return qualiss != null && qualiss.Split(',').ToList().Contains("5");
            }
        }

        public bool exibirQualissD
        {
            get
            {
                return qualiss != null && qualiss.Split(',').ToList().Contains("8"); ;
            }
        }

        public bool exibirQualissE
        {
            get
            {
                return qualiss != null && qualiss.Split(',').ToList().Contains("1"); ;
            }
        }

        public bool exibirQualissG
        {
            get
            {
                return qualiss != null && qualiss.Split(',').ToList().Contains("6"); ;
            }
        }

        public bool exibirQualissI
        {
            get
            {
                return qualiss != null && qualiss.Split(',').ToList().Contains("7"); ;
            }
        }

        public bool exibirQualissM
        {
            get
            {
                return qualiss != null && qualiss.Split(',').ToList().Contains("11"); ;
            }
        }

        public bool exibirQualissN
        {
            get
            {
                return qualiss != null && qualiss.Split(',').ToList().Contains("3"); ;
            }
        }

        public bool exibirQualissP
        {
            get
            {
                return qualiss != null && qualiss.Split(',').ToList().Contains("9"); ;
            }
        }

        public bool exibirQualissQ
        {
            get
            {
                return qualiss != null && qualiss.Split(',').ToList().Contains("10"); ;
            }
        }

        public bool exibirQualissR
        {
            get
            {
                return qualiss != null && qualiss.Split(',').ToList().Contains("4"); ;
            }
        }

        /// <summary>
        /// These sources stay null until code assigns them, because JsonIgnore skips them during
        /// deserialization.
        /// </summary>
        [JsonIgnore]
        public string SrcEstrela1 {get; set;}

        [JsonIgnore]
        public string SrcEstrela2 {get; set;}

        [JsonIgnore]
        public string SrcEstrela3 {get; set;}

        [JsonIgnore]
        public string SrcEstrela4 {get; set;}

        [JsonIgnore]
        public string SrcEstrela5 {get; set;}

        [JsonIgnore]
        public bool exibeAvaliacao { get; set; }
    }
}
