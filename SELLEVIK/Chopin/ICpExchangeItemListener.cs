namespace SELLEVIK.Chopin
{
	/// <summary>
	/// Receives the result of CpExchangeItemClient.DoRequest; the response is null on a server error.
	/// </summary>
	public interface ICpExchangeItemListener
	{
		void OnExchangeItemResponse( ExchangeItemResponse response );
	}
}
