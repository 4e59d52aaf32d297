namespace IxvoZa.Core
{
	/// <summary>
	/// uma interface para armazenar dados de clique entre páginas de push notifications
	/// </summary>
	public interface IClickActionValue
	{
		/// <summary>
		/// Definindo o valor.
		/// </summary>
		/// <param name="value">string</param>
		void Set(string value);
		/// <summary>
		/// Obtem o valor e o limpa.
		/// </summary>
		/// <returns>string</returns>
		string Get();
		/// <summary>
		/// Obtem e não limpa o value.
		/// </summary>
		/// <returns>string</returns>
		string Peek();
	}
}
