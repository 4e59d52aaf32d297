/*
 * Defines result codes 1 to 7, from a positive result to an authentication failure.
 */
namespace IxvoZa.Core
{
	public enum ApiTiposRetorno
	{
		RESULT_CODE_POSITIVE = 1,
		RESULT_CODE_NO_DATA = 2,
		RESULT_CODE_INCOMPLETE_REQUEST_DATA = 3,
		RESULT_CODE_SQL_ERROR = 4,
		RESULT_CODE_SERVER_ERROR = 5,
		RESULT_CODE_INVALID_TOKEN = 6,
		RESULT_CODE_AUTHENTICATION_FAIL = 7
	}
}
