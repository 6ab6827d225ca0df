/*
 * Field-less request identified only by command number 6, which the GetCommandID override returns.
 */
using Valvador.MessagePack;
namespace SELLEVIK.Chopin
{
public class GetMaintenanceInfoRequest : RequestBase
{

	public static byte CommandID
	{
		get
		{
			return 6;
		}
	}

	public override int GetCommandID()
	{
		return GetMaintenanceInfoRequest.CommandID;
	}

}

}
