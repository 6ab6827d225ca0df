/*
 * Shows one room in the room selection table: its number, dungeon name, element icon, and a
 * crowding label whose text and color come from the rate passed to Show. A click is forwarded by a
 * Button that hands this cell to the given action.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin

{
	/// <summary>
	/// クエストルーム選択で使用するテーブルのセル
	/// </summary>
	public class CpQuestRoomSelectCellItem : CpScrollRectRecycleCellBase
	{
		// 属性アイコン
		[Tooltip("属性アイコン")]
		[SerializeField] Image qsrsp_cap_cell_que_att_var;

		// クエスト名
		[Tooltip("クエスト名")]
		[SerializeField] Text qsrsp_cap_cell_que_name_var;

		// ルーム名数値
		[Tooltip("ルーム名数値")]
		[SerializeField] Text qsrsp_cap_cell_room_tx_var;

		// 混雑状況値
		[Tooltip("混雑状況値")]
		[SerializeField] Text qsrsp_cap_cell_status_tx_var;

		// 混雑状況テキスト
		private readonly string kRoomStatusLowText = "満";
		private readonly string kRoomStatusDefaultText = "混";
		private readonly string kRoomStatusHighText = "空";

		/// <summary>
		/// Each color is paired with one label in Show; white is only the default until set on the
		/// serialized field.
		/// </summary>
		[SerializeField] Color color_low_ = Color.white;
		[SerializeField] Color color_default_ = Color.white;
		[SerializeField] Color color_high_ = Color.white;

		/// <summary>
		/// Empties the texts so a new cell shows nothing until Show fills it.
		/// </summary>
		void Awake()
		{
			qsrsp_cap_cell_que_name_var.text = string.Empty;
			qsrsp_cap_cell_room_tx_var.text = string.Empty;
			qsrsp_cap_cell_status_tx_var.text = string.Empty;
		}

		/// <summary>
		/// セルの情報を表示する
		/// </summary>
		/// <param name="owner">表示を管理するオーナー</param>
		/// <param name="room_num">ルームナンバー</param>
		/// <param name="dungeon_name">ダンジョン名</param>
		/// <param name="element_id">属性</param>
		/// <param name="rate">混雑率</param>
		public void Show(int room_num, string dungeon_name, int element_id, float rate, CpApplicationUIBase owner)
		{
			this.qsrsp_cap_cell_que_name_var.text = dungeon_name;
			this.qsrsp_cap_cell_room_tx_var.text = room_num.ToString();
			// The element id is cast to the element enum to pick the icon sprite from the owner's
			// sprite manager.
			this.qsrsp_cap_cell_que_att_var.sprite = owner.GetSpriteManager().GetSprite(CpItemIcon.GetElementIconSpriteName((EnumDefine.Element)element_id));

			// The bands are exclusive at their lower edge: a rate of exactly 0.9 takes the middle
			// label, and exactly 0.4 takes the last one.
			if (rate > 0.9f) 
			{
				// 満
				this.qsrsp_cap_cell_status_tx_var.color = this.color_low_;
				this.qsrsp_cap_cell_status_tx_var.text = this.kRoomStatusLowText;
			}
			else if (rate > 0.4f) 
			{
				// 混
				this.qsrsp_cap_cell_status_tx_var.color = this.color_default_;
				this.qsrsp_cap_cell_status_tx_var.text = this.kRoomStatusDefaultText;
			}
			else 
			{
				// 空
				this.qsrsp_cap_cell_status_tx_var.color = this.color_high_;
				this.qsrsp_cap_cell_status_tx_var.text = this.kRoomStatusHighText;
			}
		}

		/// <summary>
		/// OnClick情報を登録する
		/// </summary>
		/// <param name="action">実行するアクション</param>
		public void SetOnClick(Action<CpScrollRectRecycleCellBase> action)
		{
			var button = this.gameObject.GetComponent<Button>();
			if (button == null)
			{
				button = this.gameObject.AddComponent<Button>();
			}

			if (button != null)
			{
				// The listener passes this cell to the action; listeners from earlier calls stay
				// registered.
				button.onClick.AddListener(() => { action(this); });
			}
		}


	} // CpQuestRoomSelectCellItem
}
