namespace IxvoZa.Core
{
	/// <summary>
	/// uma interface para pegar e trabalhar com dados do dispositivo de acordo 
	/// com o sistema operacional
	/// </summary>
	public interface IDispositivo
	{
		/// <summary>
		/// o Id único do dispositivo
		/// </summary>
		string id { get; }
		/// <summary>
		/// um método para fechar o aplicativo de acordo com o 
		/// sistema operacional
		/// </summary>
		void FecharApp();
		/// <summary>
		/// um método para verificar o GPS do aparelho
		/// </summary>
		bool VerificarGPS();
		/// <summary>
		/// Chama o alerta para solicitar a abertura do GPS quando não estiver ativo
		/// </summary>
		void NotificarGPS();
	}
}
