using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// チャットユーザー情報.
	/// </summary>
	public class FaithChatUserInfo
	{
		private string name_ = string.Empty;
		private string thumb_path_ = string.Empty;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="name">名前.</param>
		/// <param name="thumb_path">サムネイルパス.</param>
		public FaithChatUserInfo(string name, string thumb_path)
		{
			// The constructor overwrites the empty defaults, so null arguments give null
			// properties. Values cannot change after construction.
			name_ = name;
			thumb_path_ = thumb_path;
		}

		/// <summary>
		/// 名前.
		/// </summary>
		public string Name {
			get {
				return(name_);
			}
		}

		/// <summary>
		/// サムネイルパス.
		/// </summary>
		public string ThumbPath {
			get {
				return(thumb_path_);
			}
		}
	}
}
