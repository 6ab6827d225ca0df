/*
 * Plain record of one friend invite entry: title, message and notice texts, image paths, and open
 * and close times stored as long.
 */
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	public class Map40_inviteInfo
	{
		public int friend_invite_id;
		public string name;
		public string title;
		public string message;
		public string notice;
		public string notice_message;
		public long open_date_time;
		public long close_date_time;
		public string title_img_path;
		public string img_path;
	}
}
