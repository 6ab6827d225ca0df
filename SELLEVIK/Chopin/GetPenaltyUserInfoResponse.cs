/*
 * Penalty notice response with a description, a link, and open and close times stored as long
 * values.
 */
using Valvador.MessagePack;
namespace SELLEVIK.Chopin
{
public class GetPenaltyUserInfoResponse : ResponseBase
{
	public string description;
	public string url;
	public long openDateTime;
	public long closeDateTime;

}

}
