/*
 * Sets up a button that loads its image sprite and passes each tap on to subscribers of
 * OnClickButtonEvent. SetUp clears any earlier listeners before adding OnClick_Button, so calling
 * it more than once still raises the event once per tap; OnDestroy removes the listeners and drops
 * both serialized references.
 */
using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// [2016-ver150]クエストリスト 魔神ボタンアニメーション処理
	/// </summary>
	public class CpQuestNetherBeastButton : CpUIChangeSprite 
	{
		//--------------------------------------------------------------------
		// member
		//--------------------------------------------------------------------
		#region -------- 変数定義 --------

		/// <summary>
		/// ボタン
		/// </summary>
		[SerializeField, Tooltip("ボタン")]
		private Button button_ = null;
		/// <summary>
		/// ボタン画像
		/// </summary>
		[SerializeField, Tooltip("ボタン画像")]
		private Image button_image_ = null;
		/// <summary>
		/// ボタン画像
		/// </summary>
		private readonly string kNetherBeastButtonImagePath = "AssetBundleS://2016-ver150_questlist/Package/2016-ver150/Sprite/QuestList/btnimage_battle_g.png";

		#endregion -------- 変数定義ここまで --------

		#region -------- イベント -------- 

		/// <summary>
		/// ボタンtapイベント
		/// </summary>
		public event System.Action OnClickButtonEvent;

		#endregion -------- イベントここまで --------

		// ---------------------------------------
		// 初期化処理
		// ---------------------------------------
		#region -------- 初期化処理 --------

		/// <summary>
		/// [Unity標準メソッド] 破棄時
		/// </summary>
		protected override void OnDestroy()
		{
			//ボタンがあれば
			if (button_ != null) {
				//リスナー削除
				button_.onClick.RemoveAllListeners ();
				// Listeners are removed before the reference is cleared, since after that the
				// button can no longer be reached from here.
				button_ = null;
			}
			button_image_ = null;
		}

		/// <summary>
		/// 初期化処理
		/// </summary>
		public void SetUp()
		{
			//ボタン初期化
			button_.onClick.RemoveAllListeners();
			//ボタン設定
			button_.onClick.AddListener(OnClick_Button);
			//画像設定
			SpriteLoadRequest ( kNetherBeastButtonImagePath, button_image_.gameObject, null );
		}
		#endregion -------- 初期化処理ここまで --------


		// ---------------------------------------
		// ボタン押されたら
		// ---------------------------------------
		#region -------- ボタン tap --------

		/// <summary>
		/// ボタンtap
		/// </summary>
		private void OnClick_Button()
		{
			//イベント通知
			if ( OnClickButtonEvent != null ) {
				// The null check is needed because the event field is null when no handler has
				// subscribed, and invoking it then would throw a NullReferenceException.
				OnClickButtonEvent ();
			}
		}
		#endregion -------- ボタン tap --------

	}
}
