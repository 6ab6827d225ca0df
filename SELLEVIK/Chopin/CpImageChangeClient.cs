/*
 * Sends the seven avatar appearance values from CpAvatarInfo under short field names and reports
 * the response to the listener.
 */
namespace SELLEVIK.Chopin
{
	public class CpImageChangeClient
	{
		#region public funciton
		public CpImageChangeClient()
		{
		}

		public void DoRequest( CpAvatarInfo avator_info,ICpImageChangeClientListener listener )
		{
			GenericClient<ImageChangeRequest, ImageChangeResponse>.DoRequest(( ImageChangeRequest request ) => {
				// avator_info is read here while GenericClient.DoRequest runs, before anything is
				// sent, so it must not be null.
				request.t = avator_info.Tribe;
				request.g = avator_info.Gender;
				request.h = avator_info.HairType;
				request.e = avator_info.EyeType;
				request.sp = avator_info.SurfacePalette;
				request.hp = avator_info.HairPalette;
				request.ep = avator_info.EyePalette;
			}, ( ImageChangeResponse response ) => {
				if( listener != null )
				{
					listener.OnSucceeded_ImageChange( response );
				}
				
			}
            ,true );
		}
		#endregion
	}
}
