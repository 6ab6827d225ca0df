/*
 * Slides the selected tab of the character-creation menu 30 units left and eases every other tab
 * back to its rest position, every frame. Awake records each serialized RectTransform's anchored
 * position as its rest point and derives the shifted point from it. Update compares each entry's
 * list position with SelectMenuIndex, so the index must follow the order of list_transform_. A
 * value of -1 (the default) or any out-of-range index selects nothing and all tabs return to rest.
 */
using UnityEngine;
using System.Collections.Generic;
using SELLEVIK.Chopin;
using SELLEVIK.Chopin.Core;


namespace SELLEVIK.Chopin
{
    /// <summary>
    /// キャラクター作成メニュー遷移用タブコントローラークラス.
    /// </summary>
    public class CpCharacterMakeMenuTabBinder : MonoBehaviour
    {
        /// <summary>
        /// メニュー情報クラス.
        /// </summary>
        protected class MenuPoint
        {
            /// <summary>
            /// コンストラクタ.
            /// </summary>
            private MenuPoint() { }

            /// <summary>
            /// コンストラクタ.
            /// </summary>
            public MenuPoint(RectTransform transform)
            {
                // Every entry of list_transform_ must be non-null, because the anchored position
                // is read here.
                transform_ = transform;
                // The rest point is captured once, at construction; moving the RectTransform later
                // does not change where it returns to.
                point_from_ = transform.anchoredPosition;
                // For example, a tab resting at (200, -50) gets a selected target of (170, -50).
                point_to_ = point_from_ + new Vector3(-30.0f, 0.0f, 0.0f);
            }

            /// <summary>
            /// From座標側へ移動パラメータを計算し、アップデートします.
            /// </summary>
            public void UpdateFrom()
            {
                UpdatePosition(point_from_);
            }

            /// <summary>
            /// To座標側へ移動パラメータを計算し、アップデートします.
            /// </summary>
            public void UpdateTo()
            {
                UpdatePosition(point_to_);
            }

            #region -------- 内部処理 --------

            /// <summary>
            /// アンカー座標を更新.
            /// </summary>
            protected void UpdatePosition(Vector3 position)
            {
                Vector3 unused_velocity = Vector3.zero;
                // A fresh zero velocity is passed on every call and then discarded, so each
                // frame's step is computed from rest with a 0.0625-second smoothing time and the
                // frame's deltaTime.
                transform_.anchoredPosition = Vector3.SmoothDamp(transform_.anchoredPosition, position, ref unused_velocity, 0.0625f);
            }
            #endregion    // 内部処理

            //--------
            #region -------- メンバー変数 --------
            private RectTransform transform_;
            private Vector3 point_from_ = Vector3.zero;
            private Vector3 point_to_ = Vector3.zero;
            #endregion    // メンバー変数
        }

        /// <summary>
        /// メニュー座標系情報リストを設定.
        /// </summary>
        [SerializeField] protected List<RectTransform> list_transform_;


        /// <summary>
        /// 更新処理.
        /// </summary>
        void Update()
        {
            // The list is null when list_transform_ was not assigned before Awake, and then no tab
            // moves.
            if (list_menu_point_ != null)
            {
                int max_count = list_menu_point_.Count;
                for (int i = 0; i < max_count; i++)
                {
                    // Only one tab at a time is pushed to its shifted point; every other tab is
                    // pulled toward its rest point in the same frame.
                    if (i == select_index_)
                    {
                        list_menu_point_[i].UpdateTo();
                    }
                    else
                    {
                        list_menu_point_[i].UpdateFrom();
                    }
                }
            }
        }

        /// <summary>
        /// 起動直後処理.
        /// </summary>
        void Awake()
        {
            if (list_transform_ != null)
            {
                // Built in Awake, so tabs are positioned relative to wherever the layout placed
                // them when the component woke.
                list_menu_point_ = new List<MenuPoint>();
                foreach (var transform in list_transform_)
                {
                    list_menu_point_.Add(new MenuPoint(transform));
                }
            }
        }

        #region -------- プロパティ --------
        public int SelectMenuIndex
        {
            // 選択しているメニューインデックスを取得・設定します.
            get{ return select_index_; }
            // No range check; the value takes effect on the next Update.
            set{ select_index_ = value; }
        }
        #endregion // プロパティ

        //--------
        #region -------- メンバー変数 --------

        /// <summary>
        /// 選択しているメニューインデックス.
        /// </summary>
        private int select_index_ = -1;

        /// <summary>
        /// オブジェクト内部管理用、メニュー情報リスト.
        /// </summary>
        protected List<MenuPoint> list_menu_point_;
        #endregion    // メンバー変数
    }
}
