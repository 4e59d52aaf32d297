/*
 * Declares one asynchronous method, escanear, that yields a string result.
 */
using System.Threading.Tasks;

namespace IxvoZa.Core
{
	public interface IQRCode
	{
		Task<string> escanear();
	}
}
