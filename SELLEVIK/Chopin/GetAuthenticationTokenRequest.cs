/*
 * Field-less request whose only content is command number 2, exposed as a static byte and widened
 * to int by GetCommandID.
 */
using Valvador.MessagePack;
namespace SELLEVIK.Chopin
{
public class GetAuthenticationTokenRequest : RequestBase
{

	public static byte CommandID
	{
		get
		{
			return 2;
		}
	}

	public override int GetCommandID()
	{
		return GetAuthenticationTokenRequest.CommandID;
	}

}

}
