namespace IxvoZa.Core
{
	/// <summary>
	/// Interface para acessos e alteração da aplicação
	/// </summary>
	public interface IAplicacao
	{
		/// <summary>
		/// a string com a versão da aplicação
		/// </summary>
		string versao { get; }

		/// <summary>
		/// Esconde o teclado do app
		/// </summary>
		void ocultarTeclado();

		/// <summary>
		/// Método para avaliar ou fazer comentários sobre o app na plataforma ex. Google Play
		/// </summary>
		/// <param name="pacoteId">ID do app no market, para acesso na plataforma</param>
		void avaliarApp(string pacoteId);

		/// <summary>
		/// a validação de url
		/// </summary>
		bool validarUrl(string url);
	}
}
