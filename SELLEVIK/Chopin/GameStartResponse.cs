/*
 * Field-only response on top of ResponseBase with a key, user id and status, tutorial progress
 * values and a download worker count.
 */
using Valvador.MessagePack;
namespace SELLEVIK.Chopin
{
public class GameStartResponse : ResponseBase
{
	public string key;
	public long userId;
	public int userStatus;
	public int tutorialEnd;
	public int tutorialStep;
	public int existingUsers;
	public int download_worker_cnt;

}

}
