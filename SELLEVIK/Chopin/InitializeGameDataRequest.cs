/*
 * Field-less request for command 9; unlike the byte-typed IDs in the other requests, its static
 * CommandID is an int.
 */
using Valvador.MessagePack;
namespace SELLEVIK.Chopin
{
public class InitializeGameDataRequest : RequestBase
{

	public static int CommandID
	{
		get
		{
			return 9;
		}
	}

	public override int GetCommandID()
	{
		return InitializeGameDataRequest.CommandID;
	}

}

}
