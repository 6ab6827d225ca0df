/*
 * Popup for choosing the raid list sort order. Awake creates one toggle per sort type except
 * INVALID, all in one ToggleGroup. When a toggle turns on while the popup is open, its type is
 * recorded in selected_sort_type_; any toggle click also raises OnSelectedEvent. OK emits the
 * recorded type through OnExecuteEvent, and close or a background tap emits OnCancelEvent. Setup
 * seeds the selection and switches the matching toggle on. It relies on the toggle map Awake
 * fills, so it must run after Awake.
 */
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// レイドリストソートポップアップ
    /// </summary>
    public class RaidListSortPopup : CpApplicationPopupUIBase
    {
		/// <summary>
		/// Prefab path for this popup.
		/// </summary>
		public static string kPrefabPath = "UI/Raid/RaidListSortPopup";
        /// <summary>
        /// UI子パーツ
        /// </summary>
        private class UiComponents : ITransformToClassBinder
        {
            /// <summary>
            /// タイトルテキスト
            /// </summary>
            public Text title_text;

            /// <summary>
            /// ソートトグル
            /// </summary>
            public ToggleGroup sort;

            /// <summary>
            /// OKボタン
            /// </summary>
            public Button ok_btn;

            /// <summary>
            /// OKボタンラベル
            /// </summary>
            public Text ok_btn_label;

            /// <summary>
            /// 閉じるボタン
            /// </summary>
            public Button close_btn;

            /// <summary>
            /// ソートトグル一覧
            /// </summary>
            public Dictionary<ExtendToggle, EnumDefine.QUEST_RAID_LIST_SORT_TYPE> sort_toggles = new Dictionary<ExtendToggle, EnumDefine.QUEST_RAID_LIST_SORT_TYPE>();
        }

        /// <summary>
        /// UIコンポーネント
        /// </summary>
        private readonly UiComponents ui_ = new UiComponents();

        /// <summary>
        /// 選択中のソートタイプ
        /// </summary>
        private EnumDefine.QUEST_RAID_LIST_SORT_TYPE selected_sort_type_;

        /// <summary>
        /// OK押下時発火イベント
        /// </summary>
        public Subject<EnumDefine.QUEST_RAID_LIST_SORT_TYPE> OnExecuteEvent { get; private set; }

        /// <summary>
        /// 閉じる押下時発火イベント
        /// </summary>
        public Subject<Unit> OnCancelEvent { get; private set; }

        /// <summary>
        /// Toggleが選択された時に発火イベント
        /// </summary>
        public Subject<Unit> OnSelectedEvent { get; private set; }

        /// <summary>
        /// モデル作成
        /// </summary>
        private void Awake()
        {
            // Fills ui_ from the child hierarchy; the ToggleGroup bound here becomes the parent
            // and group of every created toggle.
            ui_.Bind(transform);

            OnExecuteEvent = new Subject<EnumDefine.QUEST_RAID_LIST_SORT_TYPE>();
            OnExecuteEvent.AddTo(gameObject);
            OnCancelEvent = new Subject<Unit>();
            OnCancelEvent.AddTo(gameObject);
            OnSelectedEvent = new Subject<Unit>();
            OnSelectedEvent.AddTo(gameObject);
            
            ui_.title_text.text = TextTablePeer.GetText( TextTablePeer.KEY.QUEST_RAID_SORT_TITLE );
            
            // ソートトグルを生成。
            List<EnumDefine.QUEST_RAID_LIST_SORT_TYPE> sort_list = EnumDefine.ConvertToEnumList<EnumDefine.QUEST_RAID_LIST_SORT_TYPE>().Where((type) => type != EnumDefine.QUEST_RAID_LIST_SORT_TYPE.INVALID).ToList();
            // Each sort type gets its own toggle, and each lambda captures its own sort_type, so
            // every toggle records the right type.
            sort_list.ForEach((sort_type) =>
            {
                RaidListSortToggle toggle = RaidListSortToggle.Create( ui_.sort.gameObject );
                toggle.Setup( sort_type , ui_.sort);
                // Only a switch to on while the popup is open updates the selection; the off
                // events the group sends to the other toggles are ignored. Changes made before
                // opening are filtered, which is why Setup assigns selected_sort_type_ directly.
                toggle.ExtendToggle.OnValueChangedAsObservable().Where(state => state && IsOpened).Subscribe(_ => {
                    selected_sort_type_ = sort_type;
                });
                // Fires on every click, whether or not the selection changed.
                toggle.ExtendToggle.SetClickCallback(_ => {
                    OnSelectedEvent.OnNext(Unit.Default);
                });
                // Maps each toggle to its sort type so Setup can find the one to switch on.
                ui_.sort_toggles.Add( toggle.ExtendToggle , sort_type );
            });

            ui_.ok_btn.OnClickAsObservable().Where( _ => IsOpened ).Subscribe(_ => {
                // Emits whichever type was recorded last, either from Setup or from a toggle that
                // turned on.
                OnExecuteEvent.OnNext(selected_sort_type_);
            });
            ui_.ok_btn_label.text = TextTablePeer.GetText( TextTablePeer.KEY.SYSTEM_BUTTON_LABEL_DECISION );

            ui_.close_btn.OnClickAsObservable().Where( _ =>IsOpened ).Subscribe(ui => OnCancelEvent.OnNext(Unit.Default));

            SetBackgroundButtonEvent( () => {
                OnCancelEvent.OnNext(Unit.Default);
            } );
        }

        /// <summary>
        /// フォーマット
        /// </summary>
        /// <param name="selected_sort_type">選択中のソートタイプ</param>
        public void Setup( EnumDefine.QUEST_RAID_LIST_SORT_TYPE selected_sort_type )
        {
            // Set directly because the isOn changes below may happen while the popup is not open,
            // and the toggle subscription filters those out.
            selected_sort_type_ = selected_sort_type;

            foreach (KeyValuePair<ExtendToggle, EnumDefine.QUEST_RAID_LIST_SORT_TYPE> query in ui_.sort_toggles)
            {
                // Only the toggle whose type equals the selection is on. A type with no toggle,
                // such as INVALID, leaves them all off.
                query.Key.isOn = query.Value == selected_sort_type_;
            }
        }
        
        /// <summary>
        ///  IDを取得
        /// </summary>
        /// <returns>ID</returns>
        int GetIdFromGameObjectName( string gameobject_name )
        {
            // Null or empty names give 0.
            if (string.IsNullOrEmpty(gameobject_name))
            {
                return 0;
            }
            // Parses the text after the last underscore, so "item_12" gives 12; a non-numeric last
            // part makes Convert.ToInt32 throw a FormatException.
            string[] split = gameobject_name.Split('_');
		    return System.Convert.ToInt32(split[split.Length-1]);
        }
    };
}
