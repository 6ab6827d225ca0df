/*
 * Base state machine for equipment list screens. It loads and parents an equipment list popup,
 * marks each equipment status entry with where the current user has it in use, and hands the list
 * and tap callbacks to the popup. Setup creates ListView, which SetEquipmentStatusList and
 * GetListViewParent both use, so it runs before them. The state table goes from an initial state,
 * which calls SetupEnvironment and sends Finished, to an idle state. Thumbnails load through
 * LoadSprite with a fallback sprite. The per-cell parameter class used by item list controllers is
 * defined here too.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{

	/// <summary>装備リストの画面基底クラス</summary>
	public class CpBaseEquipmentListFsm : CpStateMachineBehaviourBaseWithManager
	{
        #region プロパティ
        /// <summary>はずすアイコン</summary>
        [SerializeField]
		protected Sprite sprite_takeoff_icon_;
		/// <summary>非表示アバターアイコン</summary>
		[SerializeField]
		protected Sprite sprite_avatar_invisible_icon_;
		/// <summary>デフォルトで表示するアイコン</summary>
		[SerializeField]
		protected Sprite sprite_null_icon_;

		/// <summary>TableView用のPrefab</summary>
		[SerializeField]
		protected GameObject tableview_prefab_;
		/// <summary>TableView用のScrollbarのPrefab</summary>
		[SerializeField]
		protected GameObject tableview_scrollbar_prefab_;
		/// <summary>TableViewのCell用のPrefab</summary>
		[SerializeField]
		protected GameObject tableview_cell_prefab_;
		/// <summary>表示用の選択枠のPrefab</summary>
		[SerializeField]
		protected GameObject select_frame_prefab_;
		/// <summary>属性別のアイコン</summary>
		[SerializeField]
		protected List<Sprite> list_attribute_icon_;
		/// <summary>装備ステータスのアイコン</summary>
		[SerializeField]
		protected List<Sprite> list_equip_status_icon_;

		protected GameObject table_view_;
		protected CpTableView table_view_script_;
		protected CpBaseItemListController item_list_view_controller_;
		//TableViewごとScrollRectをいじる必要があったらいじれるようにとっておく
		protected RectTransform tableview_transform_;

		/// <summary>TableViewのScrollバー</summary>
		protected GameObject table_view_scrollbar_;

		/// <summary>選択枠</summary>
		protected GameObject select_frame_;

		/// <summary>表示するセル状態</summary>
		protected int cell_info_state_;

		/// <summary>解放待ち</summary>
		[SerializeField]
		protected Sprite base_sprite_;

		/// <summary>リストで選択している装備のインデックス</summary>
		protected int index_equipment_ = -1;

		public EquipmentListPopup ListView { get; set; }

		public void Setup(RectTransform parent, float bias)
		{
			// Loads the popup prefab from Resources. The instance is parented to the parent of the
			// given transform, not to the transform itself, and false keeps its local position,
			// rotation and scale under the new parent.
			EquipmentListPopup prefab = Resources.Load<EquipmentListPopup>("UI/CharaSet/EquipmentList");
		    ListView = UnityEngine.Object.Instantiate<EquipmentListPopup>(prefab);
			ListView.transform.SetParent(parent.parent, false);
		}

		public void SetEquipmentStatusList(List<CpEquipmentStatusInfo> info_list)
		{
			//　ステータス情報に装備状態を格納する
			SetUpEquipType(ref info_list);
			//装備情報を設定する

            ListView.Setup(info_list);
			// Inside the class, these events read as their current delegate values. Handlers
			// subscribed after this call are not passed to the popup, and if none are subscribed,
			// null is passed.
			ListView.SetTapCallback(OnTapCell);
			ListView.SetLongTapCallback(OnLongTapCell);

			ListView.UpdateList();
		}

        /// <summary>
        /// 装備の状態情報を取得
        /// </summary>
        /// <param name="equip_list">装備のリスト</param>
        public  void SetUpEquipType(ref List<CpEquipmentStatusInfo> equip_list)
        {
            // Each entry's four flags are cleared, then set independently by looking up
            // UserEquipmentId in the closet and in the current character's avatar, auxiliary and
            // normal equipment. One item can therefore be marked in several places at once, and no
            // entries are removed.
            for (int i = equip_list.Count - 1; 0 <= i; --i)
            {
		        equip_list[i].IsInCloset = false;		     equip_list[i].IsInAvatar = false;
				equip_list[i].IsInAuxiliary = false;			     equip_list[i].IsEquiped = false;
				ulong user_equipid = equip_list[i].UserEquipmentId;
				if (GetGameMain().UserInfo.ClosetContainer.IsUseInCloset(user_equipid))
				{
					equip_list[i].IsInCloset = true;
				}
				if (GetGameMain().UserInfo.CurrentCharacter.IsContainsAvatarEquipment(user_equipid))
				{
					equip_list[i].IsInAvatar = true;
				}
				if (GetGameMain().UserInfo.CurrentCharacter.IsContainsAuxiliaryEquipment(user_equipid))
				{
					equip_list[i].IsInAuxiliary = true;
				}
				if (GetGameMain().UserInfo.CurrentCharacter.IsContainsNormalEquipment(user_equipid))
				{
					equip_list[i].IsEquiped = true;
				}
			}
		}

        #endregion
        #region メンバメソッド
        /// <summary>
        /// Finished moving Init to Idle is the only transition. Shutdown and Wakeup have none here.
        /// </summary>
        protected override void InitStateTable()
		{
			// 初期化
			state_machine_.AddTransition<InitState, IdleState>((int)StateEvent.Finished);

			// 開始ステート
			state_machine_.SetStartState<InitState>();
		}

		/// <summary>
		/// 親要素を取得
		/// </summary>
		/// <returns></returns>
		public RectTransform GetListViewParent()
		{
			// Gives null when the popup's parent is not a RectTransform.
			return ListView.transform.parent as RectTransform;
		}
		/// <summary>再配置する対象のセルのIndexを追加する</summary>
		public void AddReLayoutSpecifiedTargetCellIndex(int index)
		{
		}

		/// <summary>指定したセルを再配置するように設定する</summary>
		public void ReLayoutSpecifiedCell()
		{
		}

		public CpTableView TableViewScript
		{
			get { return table_view_script_; }
		}

		/// <summary>リストViewのコントローラのプロパティ</summary>
		public CpBaseItemListController ItemListViewController
		{
			get { return item_list_view_controller_; }
		}

		/// <summary>データ表示前に使うスプライトセット</summary>
		public void SetupThmbnailLoadEnvironment()
		{
		}

		/// <summary>リクエスト</summary>
		private void Update_RequestThmbnailLoad()
		{
		}

		public void AddLoadThumbnail(CpBaseItemThumbnailInfo info)
		{
			// When the load returns null or an empty array, base_sprite_ is used instead. The
			// info's callback always receives true as its second argument.
			LoadSprite(info.ResourceURI, (Sprite[] array_sprite) =>
			{
				Sprite load_sprite = base_sprite_;
				if (null != array_sprite && 0 < array_sprite.Length)
				{
					load_sprite = array_sprite[0];
				}
				info.CallbackDelegater.Invoke(load_sprite, true);
			});
		}

		public void ClearThmbnailLoadRequestAll()
		{
			CancelLoadSpriteAll();
		}

		/// <summary>選択しているセルのインデックス</summary>
		public int SelectedCellIndex
		{
			get { return index_equipment_; }
			set { index_equipment_ = value; }
		}

		/// <summary>メソッドが指示しているCellがタップされた時に呼ばれる</summary>
		public event Action<int> OnTapCell;

		/// <summary>メソッドが指示しているCellがロングタップされた時に呼ばれる</summary>
		public event Action<int> OnLongTapCell;
		#endregion

		#region ネストクラス

		/// <summary>初期化ステート</summary>
		protected class InitState : CpStateMachineBehaviour<CpStateMachineBehaviourBase>.StateBase
		{
			/// <summary>登場時に呼ばれる</summary>
			public override void Enter()
			{
				var fsm = Owner as CpBaseEquipmentListFsm;
				// ビュー用のスプライトを作る
				fsm.SetupEnvironment();

				// Sent at the end of Enter, so the machine moves to IdleState right after setup.
				Fsm.SendEvent((int)CpBaseEquipmentListFsm.StateEvent.Finished);
			}
		}

		/// <summary>待機ステート</summary>
		protected class IdleState : CpStateMachineBehaviour<CpStateMachineBehaviourBase>.StateBase
		{
			protected CpBaseEquipmentListFsm equipment_list_fsm_;
			/// <summary>登場時に呼ばれる</summary>
			public override void Enter()
			{
				equipment_list_fsm_ = Owner as CpBaseEquipmentListFsm;
			}
			
			/// <summary>スキルリストにタップした時に呼ばれるコールバック</summary>
			/// <param name="cell_index"></param>
			protected void OnTapCell_Callabck(int cell_index)
			{
				// 選択したインデックスを格納
				equipment_list_fsm_.SelectedCellIndex = cell_index;

				// The index is stored before the event is raised, so handlers can already read
				// SelectedCellIndex.
				if (null != equipment_list_fsm_.OnTapCell)
				{
					equipment_list_fsm_.OnTapCell.Invoke(cell_index);
				}
			}

			/// <summary>長押しステート</summary>
			protected void OnLongTapCell_Callback(int index_equipment)
			{
				if (null != equipment_list_fsm_.OnLongTapCell)
				{
					equipment_list_fsm_.OnLongTapCell.Invoke(index_equipment);
				}
			}

			/// <summary>
			/// スキルリストを選択Statusでタップした時に呼ばれるコールバック
			/// </summary>
			/// <param name="cell_index"></param>
			protected void OnSelectCell_Callback(int cell_index)
			{
			}

		}

		/// <summary>状態ステート</summary>
		protected enum StateEvent
		{
			/// <summary>アップロード終わり</summary>
			Finished,
			/// <summary>LSP通信終了を通知</summary>
			Shutdown,
			/// <summary>LSP通信開始を通知</summary>
			Wakeup,
		}
		#endregion
	}

    #region BaseItemListController
    /// <summary>
    /// CpBaseItemListControllerで使うセル情報の構造体
    /// </summary>
    public class CpBaseItemCellParamInfo
    {
        /// <summary>装備中関連の状態</summary>
        public enum EquipmentStatus
        {
            /// <summary>
            /// None is 0, and it is what EquipState holds on a new instance because that
            /// auto-property is never initialised.
            /// </summary>
            None = 0,
            /// <summary>通常状態</summary>
            Normal,
            /// <summary>補助装備中である</summary>
            AuxiliaryEquipment,
            /// <summary>アバター装備中</summary>
            AvatarEquipment,
            /// <summary>クローゼット装備中</summary>
            Closet,
        }

        /// <summary>アイテム情報参照用のインデックス</summary>
        private int item_info_ = -1;
        /// <summary>しようできるかどうか.</summary>
        private bool is_enable_ = true;
        /// <summary>装備中かどうか</summary>
        private bool is_equip_ = false;
        /// <summary>装備中かどうか</summary>
        private bool is_select_ = false;
        /// <summary>スキルが所持しているIDを登録する</summary>
        private UInt64 user_equipment_id_ = 0;
        /// <summary>属性</summary>
        private int attribute_ = -1;

        /// <summary>
        /// リストに入っているアイテムの情報番号
        /// </summary>
        public int ItemInfo
        {
            get { return item_info_; }
            set { item_info_ = value; }
        }
        /// <summary>
        /// 使用可能かどうか
        /// </summary>
        public bool IsEnable
        {
            get { return is_enable_; }
            set { is_enable_ = value; }
        }
        /// <summary>
        /// 装備中かどうか
        /// </summary>
        public bool IsEquip
        {
            get { return is_equip_; }
            set { is_equip_ = value; }
        }
        /// <summary>
        /// 装備情報
        /// </summary>
        public EquipmentStatus EquipState { get; set; }

        /// <summary>
        /// 装備中かどうかの判別
        /// </summary>
        public bool IsSelect
        {
            get { return is_select_; }
            set { is_select_ = value; }
        }
        /// <summary>
        /// 所持しているアイテムのID
        /// </summary>
        public UInt64 UserEquipmentId
        {
            get { return user_equipment_id_; }
            set { user_equipment_id_ = value; }
        }
        /// <summary>
        /// スキルクラス　アイテムリストの要素を参照するクラス
        /// (今現在　スキルリストをステータス情報に置き換えてリストに入っている)
        /// </summary>
        public CpEquipmentStatusInfo mStatus { get; set; }


        /// <summary>属性列挙</summary>
        public int Attribute
        {
            get { return attribute_; }
            set { attribute_ = value; }
        }
    }
    #endregion
}
