/*
 * Maintenance notice response with description text, a forum link, and open and close times stored
 * as long values.
 */
using Valvador.MessagePack;
namespace SELLEVIK.Chopin
{
public class GetMaintenanceInfoResponse : ResponseBase
{
	public string description;
	public string forum_url;
	public long openDateTime;
	public long closeDateTime;

}

}
