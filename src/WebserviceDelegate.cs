/// <summary>
/// Receives the reply of a WebserviceClient call, or its error.
/// </summary>
public interface WebserviceDelegate
{
	void OnWebserviceResponse(WebserviceData wsData, string response, byte[] rawResponse);
	void OnWebserviceError(WebserviceData wsData, string response);
}
