/*
 * One icon slot within a list row. It shows an equipment item's icon, element, unlock rank and
 * level, and turns pointer input into tap or long-tap events carrying its assigned item index. The
 * row sets Index and ItemListController, and ReSetup, CheckLock and OnClick_Icon then query the
 * controller by that index. A press seen through the long-tap handler starts a 0.5-second
 * coroutine. If the coroutine finishes before release, it raises the long-tap event, and the click
 * that follows is swallowed.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace SELLEVIK.Chopin
{
	/// <summary>補助装備スキルリストのカラム
	/// </summary>
	public class CpAuxiliaryEquipmentListColumn : MonoBehaviour
	{
		#region メンバメソッド

		/// <summary>レイアウト</summary>
		public void Layout()
		{
			if (CpAuxiliaryEquipmentListCell.kNotSetting != cell_index_)
			{
				root_object_.SetActive(true);
			}
			else
			{
				/// セル情報登録前はここへはいらない
				root_object_.SetActive(false);
			}
		}

		/// <summary>リストに表示を値をセット</summary>
		/// <param name="esi">EquipmentStatusInfo.</param>
		public void ReSetup(int index, CpEquipmentStatusInfo esi)
		{
			// 自分のインデックスか確認
			if (index == cell_index_)
			{

				// An EquipmentId of zero or below means no equipment: the icon is reset and the
				// level block hidden, and root_object_ keeps whatever active state it had.
				if (0 < esi.EquipmentId)
				{
					item_icon_.SetItemImage(esi.AssetCategory, esi.ThumbnailPath, null);
					item_icon_.SetElement(esi.Element);
					text_unlock_rank_.text = itemlist_controller_.GetUnlockInfo(cell_index_);
					// A level of 0 or below hides the level block and marks the slot as not in
					// use. A positive level such as 3 shows "3", tinted yellow when the controller
					// flags max level and white otherwise.
					var level = esi.Level.Value;
					if (0 < level)
                    {
						equip_level_root_.SetActive(true);
						text_equip_level_.text = level.ToString();
						var color = itemlist_controller_.GetEquipmentColor(cell_index_);
						text_equip_level_.color = color;
						text_equip_level_label_.color = color;
						// Kept so CheckLock can bring the level block back when the slot turns out
						// to be unlocked.
						is_use_ = true;
					}
					else
                    {
						is_use_ = false;
						equip_level_root_.SetActive(false);
					}
					root_object_.SetActive(true);
				}
				else
				{
					is_use_ = false;
					item_icon_.Reset();
					equip_level_root_.SetActive(false);
				}
			}
		}

		public void CheckLock()
        {
			// Empty slots still at kNotSetting are skipped. An empty unlock text means no positive
			// rank is listed for this index: the level block then follows is_use_ from the last
			// ReSetup, and the image gets the controller's null icon. Any rank text hides the
			// level block.
			if (CpAuxiliaryEquipmentListCell.kNotSetting != cell_index_)
			{
				text_unlock_rank_.text = itemlist_controller_.GetUnlockInfo(cell_index_);
				if (string.IsNullOrEmpty(text_unlock_rank_.text))
				{
					equip_level_root_.SetActive(is_use_);
					image_equip_.sprite = itemlist_controller_.SpriteNullIcon;
				}
				else
				{
					equip_level_root_.SetActive(false);
				}
			}
		}

		/// <summary>こちらが呼んでいるManagerが呼ばれた時にスプライト貼り付け</summary>
		/// <param name="sprite"></param>
		/// <param name="is_update"></param>
		private void OnComplete_ThumbnailItem(UnityEngine.Sprite sprite, bool is_update)
		{
			/// 非表示である場合もあるので
			if (this.gameObject.activeSelf)
			{
				image_equip_.sprite = sprite;
			}
		}

		/// <summary>ボタンのメソッド登録</summary>
		public void BindButtonEvent()
		{
			// Without a long-tap handler no pointer callback is wired, so the long-tap timer never
			// starts and every click counts as a tap.
			if (null != long_tap_handler_)
			{
				long_tap_handler_.OnPointerDownDelegater += OnDown_Icon;
				long_tap_handler_.OnPointerUpDelegater += OnUp_Icon;
			}
		}

		#endregion

		#region プロパティ

		public int Index
		{
			get { return cell_index_; }
			set { cell_index_ = value; }
		}

		/// <summary>リストView Controller プロパティ</summary>
		public CpAuxiliaryEquipmentListController ItemListController
		{
			get { return itemlist_controller_; }
			set { itemlist_controller_ = value; }
		}

		#endregion

		#region デリゲート

		/// <summary>アイコンタップ時に呼ばれる</summary>
		public event Action<int> OnTapCell;
		/// <summary>アイコンロングタップ</summary>
		public event Action<int> OnLongTapCell;

		#endregion

		#region メンバ変数

		/// <summary>自分の所有しているCell配列のインデックス</summary>
		protected int cell_index_ = CpAuxiliaryEquipmentListCell.kNotSetting;

		/// <summary>
		/// Set from the Inspector, or found in Awake by searching descendants for an object named
		/// ItemIcon.
		/// </summary>
		public CpItemIcon item_icon_;

		/// <summary>長押ししたかどうか</summary>
		protected bool is_long_tap_;
		/// <summary>Controller</summary>
		protected CpAuxiliaryEquipmentListController itemlist_controller_;
		/// <summary>ルートオブジェクト</summary>
		[SerializeField]
		protected GameObject root_object_;
		/// <summary>ボタンオブジェクト</summary>
		[SerializeField]
		protected Button button_object_;
		/// <summary>アイテムの画像</summary>
		[SerializeField]
		protected Image image_equip_;
		/// <summary>属性の画像</summary>
		[SerializeField]
		protected Image image_attr_;
        /// <summary>クリア条件</summary>
        [SerializeField]
        protected Text text_unlock_rank_;
        /// <summary>補助装備の時だけ使用</summary>
        [SerializeField]
		protected GameObject equip_level_root_;
		[SerializeField]
		protected Text text_equip_level_;
		[SerializeField]
		protected Text text_equip_level_label_;
		[SerializeField]
		protected CpLongTapHandler long_tap_handler_;

		/// <summary>長タップ判定時間</summary>
		protected static readonly float kLongTapJudgeTime = 0.5f;
		private bool is_use_ = false;

        #endregion

        #region デリゲートメソッド

        /// <summary>アイコンタップ時に呼ばれる</summary>
        public void OnClick_Icon()
		{
			/// 長押ししたらタップが無効
			if (!is_long_tap_)
			{
				StopCoroutine("OnLongTap_Icon");
				// A locked slot swallows the tap without raising OnTapCell, yet the flag below is
				// still reset.
				if (!itemlist_controller_.IsSelectableAtIndex(cell_index_))
				{
					return;
				}
				// 親要素にイベントが呼ばれるように
				if (null != OnTapCell)
				{
					OnTapCell.Invoke(cell_index_);
				}
			}
			// Reset on every click, so a long press suppresses only the click that ends it.
			is_long_tap_ = false;
		}

		/// <summary>ステータスを開く</summary>
		/// <returns></returns>
		public IEnumerator OnLongTap_Icon()
		{
			yield return new WaitForSeconds(kLongTapJudgeTime);
			/// ロングタップしたならば、長タップを実差させる
			is_long_tap_ = true;

			if (null != OnLongTapCell)
			{
				OnLongTapCell.Invoke(cell_index_);
			}
		}

		#endregion

		/// <summary>Monobehaviourのイベント</summary>
		void Awake()
		{
			BindButtonEvent();

			if (null == item_icon_)
			{
				// Traverse visits every descendant depth-first and does not stop at a match, so if
				// several objects are named ItemIcon, the last one visited wins.
				Traverse(this.transform);
			}
		}

		private void Traverse(Transform t)
		{
			foreach (Transform ct in t)
			{
				switch (ct.name)
				{
					case "ItemIcon":
						item_icon_ = ct.GetComponent<CpItemIcon>();
						break;
				}
				Traverse(ct);
			}
		}
	
		
		/// <summary>Down時</summary>
		protected void OnDown_Icon(PointerEventData event_data)
		{
			is_long_tap_ = false;
			// Stopping before starting restarts the timer from zero on a repeated press. The
			// string form matters because StopCoroutine by name only stops coroutines that were
			// started by name.
			StopCoroutine("OnLongTap_Icon");
			StartCoroutine("OnLongTap_Icon");
		}

		/// <summary>Up時</summary>
		protected void OnUp_Icon(PointerEventData event_data)
		{
			// Releasing before 0.5 seconds cancels the long tap, so the click handler sees
			// is_long_tap_ false and raises a tap.
			StopCoroutine("OnLongTap_Icon");
		}
	}
}
