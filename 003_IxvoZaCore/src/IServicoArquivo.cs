namespace IxvoZa.Core
{
	/// <summary>
	/// Interface para recuperar endereço físico da pasta do aplicativo dentro na plataforma.
	/// </summary>
	public interface IServicoArquivo
	{
		/// <summary>
		/// Obtem o endereço da pasta da aplicação.
		/// </summary>
		/// <returns>string com o endereço</returns>
		string recuperarPasta();
	}
}
