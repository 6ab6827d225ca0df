/*
 * Field-less request identified only by command number 8, which the GetCommandID override returns.
 */
using Valvador.MessagePack;
namespace SELLEVIK.Chopin
{
public class GetPenaltyUserInfoRequest : RequestBase
{

	public static byte CommandID
	{
		get
		{
			return 8;
		}
	}

	public override int GetCommandID()
	{
		return GetPenaltyUserInfoRequest.CommandID;
	}

}

}
