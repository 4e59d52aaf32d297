using System.Collections.Generic;

namespace IxvoZa.Core.BiometriaFacial {
	/// <summary>
	/// CPF, DataNascimento and NomeMae are typed object, so deserialization accepts any JSON value
	/// there, including null. Check the runtime type before use.
	/// </summary>
	public class Beneficiario {
		public object CPF { get; set; }

		public object DataNascimento { get; set; }

		public string ID { get; set; }

		public string Nome { get; set; }

		public object NomeMae { get; set; }
	}

	/// <summary>
	/// CodigoRetorno uses the numbers 1 to 7. Only 1 is a positive result.
	/// </summary>
	public class Resultado {
		/// <summary>
		/// 1 => Retorno positivo
		///2 => Nenhum resultado encontrado
		///3 => Informações incompletas para consulta
		///4 => Erro na execução da consulta
		///5 => Erro interno no servidor
		///6 => Erro na execução da consulta
		///7 => Dados inválidos
		/// </summary>
		public int CodigoRetorno { get; set; }

		/// <summary>
		/// Conta do cliente, conhecida pelo SmartMatcher
		/// </summary>
		public string Conta { get; set; }

		/// <summary>
		/// Mensagem do campo código de retorno
		/// </summary>
		public string Mensagem { get; set; }

		/// <summary>
		/// ID único da requisição
		/// </summary>
		public string IDRequisicao { get; set; }

		/// <summary>
		/// ID Pessoa
		/// </summary>
		public string PessoaID { get; set; }

		/// <summary>
		/// No initialiser, so this is null when the response omits it. Check before iterating.
		/// </summary>
		public List<ResultadoBusca> ResultadosBusca { get; set; }
	}

	/// <summary>
	/// AutoHIT and GrayAreaHIT are separate flags, independent of Score.
	/// </summary>
	public class ResultadoBusca {
		/// <summary>
		/// Indica se o resultado retornado está na Hit Area
		/// </summary>
		public bool AutoHIT { get; set; }
		public Beneficiario Beneficiario { get; set; }

		/// <summary>
		/// Indica se o resultado retornado está na Gray Area
		/// </summary>
		public bool GrayAreaHIT { get; set; }

		/// <summary>
		/// Score
		/// </summary>
		public double Score { get; set; }
	}
}
