/*
 * Asks the server for a support URL of the given kind, sent as its integer value, and forwards the
 * response to an optional callback.
 */
namespace SELLEVIK.Chopin
{
	public class CpSupportUrlClient
	{
        public enum KIND
        {
            COMPAS = 1,
            FAMITSU = 2,
            LINE = 3
        }

        public CpSupportUrlClient()
		{
		}

        /// <summary>
        /// Omitting kind sends the first entry, value 1.
        /// </summary>
        public void DoRequest(System.Action<SupportUrlResponse> callback, KIND kind = KIND.COMPAS)
        {
            GenericClient<SupportUrlRequest, SupportUrlResponse>.DoRequest((SupportUrlRequest request) =>
            {
                request.kind = (int)kind;
            },(SupportUrlResponse response) =>
            {
                if (callback != null)
                {
                    callback(response);
                }
            })
            ;
        }
    }
}
