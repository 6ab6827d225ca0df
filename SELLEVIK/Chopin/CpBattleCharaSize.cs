using UnityEngine;

namespace SELLEVIK.Chopin
{
	/** キャラクター用サイズクラス */
	public class CpBattleCharaSize : MonoBehaviour
	{
		// サイズ
		[SerializeField]
		private int size_ = 0;

		/** サイズ取得 */
		public int Size{ get{ return size_; } }
	}
}
