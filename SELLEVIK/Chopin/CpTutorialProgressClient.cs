/*
 * Reports a tutorial step to the server, tagged with the fixed tutorial version, and turns the
 * response into a success or failure call on the listener.
 */
namespace SELLEVIK.Chopin
{
	public class CpTutorialProgressClient
	{
        public static readonly int kTutorialVersion = 4;

        public CpTutorialProgressClient()
		{
		}
		
		public void DoRequest( TutorialProgress progress, ICpTutorialProgressClientListener listener )
		{
		    GenericClient<TutorialProgressRequest, TutorialProgressResponse>.DoRequest( ( TutorialProgressRequest request ) =>
				{
					request.t_no = kTutorialVersion;
					request.step = (int)progress;

					// Only two steps carry a nonzero end_flag; every other step sends 0.
					if( progress == TutorialProgress.AdventurePartFirst )
					{
						request.end_flag = 1;
					}
					else if( progress == TutorialProgress.End )
					{
						request.end_flag = 2;
					}
					else
					{
						request.end_flag = 0;
					}
				},( TutorialProgressResponse response ) => 
				{
					if (listener != null)
					{
						// A zero result counts as success; a null response or any nonzero result
						// goes to OnFailedRequest.
						if (response == null || response.result != 0)
						{
							listener.OnFailedRequest();
						}
						else
						{
							listener.OnSucceededRequest(response);
						}
					}
				}, true 
		    );
		}
	}
}
