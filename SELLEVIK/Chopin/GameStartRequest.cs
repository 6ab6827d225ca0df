/*
 * Request for command 3 that carries device, app, country and ad-tracking details as public
 * fields; the GetCommandID override returns the static CommandID, so an instance and its type
 * report the same number.
 */
using Valvador.MessagePack;
namespace SELLEVIK.Chopin
{
public class GameStartRequest : RequestBase
{

    public string nativeSessionId;
    public int osType;
    public int gameStartStatus;
    public string osVersion;
    public string appVersion;
    public string modelName;
    public string appId;
    public string countryCode;
    public int isTrackingEnabled;
    public string advertisingId;

	public static int CommandID
	{
		get
		{
			return 3;
		}
	}

	public override int GetCommandID()
	{
		return GameStartRequest.CommandID;
	}

}

}
