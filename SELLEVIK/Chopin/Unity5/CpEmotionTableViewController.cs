/*
 * Serves as data source and controller for the emotion button list in chat, one emotion per row.
 * AddComponentTo links it with the CpTableView and finds the ScrollRect. CreateCell builds cells
 * from the prefab, and CellForRowAtIndexPath and DidEndDisplayingCellForRowAtIndexPath subscribe
 * and unsubscribe each visible cell's tap events. Open requests one icon per emotion, and each
 * sprite callback sets both the icon and the cell's EmotionId, so a tap reports the emotion's ID
 * while a long tap reports the row index. Close only clears is_open_, and the next tween
 * completion then deactivates the object.
 */
using SELLEVIK.Chopin.Core;
using SELLEVIK.Chopin.Graphic;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin.Unity5
{
    /// <summary>
    /// エモーションのチャットボタンリストのUIコントローラ
    /// </summary>
    public class CpEmotionTableViewController : CpTableViewController
                                              , ICpGalsalorTweenListener
                                              , ICpSpriteManagerListener
    {
        // 1行に配置するアイコン数
        private const int kNumberOfIconsInLine = 1;

        // ID表示用Prefab
        [SerializeField]
        private UnityEngine.Object cell_prefab_ = null;

        // Serverから受け取った情報(id)
        private List<int> index_sort_list_ = null;

        // 絵文字を管理する
        private CpSpriteManager sprite_manager_ = null;

        [SerializeField]
        private float item_height_ = 100.0f;

        // 開閉判定
        protected ScrollRect scroll_rect_script_ = null;
        private bool is_open_ = false;

        private CpChatArea chat_area_ = null;

        // ---------------------------------------- external reference -------

        private Action<string> play_se_delegater_ = null;    // SE再生用デリゲータ

        // ------------------------------------------ delegates --------------

        public event Action<int> OnTapCell;
        public event Action<int> OnLongTapCell;

        public List<int> IndexSortList
        {
            get { return this.index_sort_list_; }
            set { this.index_sort_list_ = value; }
        }

        public CpChatArea ChatArea
        {
            set { this.chat_area_ = value; }
        }

        public Action<string> PlaySeDelegater
        {
            set { play_se_delegater_ = value; }
        }

        /// <summary>
        /// Existing GameObject の GetComponent として動作するメソッド。
        /// TableView との相互参照をしてくれる
        /// </summary>
        public static CpEmotionTableViewController AddComponentTo(GameObject target, UnityEngine.Object prefab)
        {
            CpEmotionTableViewController table_view_controller = target.AddComponent<CpEmotionTableViewController>();
                                    
            // The link runs both ways: the controller keeps the view, and the view gets this
            // controller as its ViewController.
            table_view_controller.table_view_ = target.GetComponent<CpTableView>();
            table_view_controller.table_view_.ViewController = table_view_controller;

            table_view_controller.cell_prefab_ = prefab;

            // Found in children, so the ScrollRect may sit below the target rather than on it.
            table_view_controller.scroll_rect_script_ = target.GetComponentInChildren<ScrollRect>();

            return table_view_controller;
        }

        protected override GameObject CreateCell()
        {
            // Expects the prefab to have a Button on its root; AddComponentTo on the cell and
            // SetupButton both fetch it.
            var obj = Instantiate(this.cell_prefab_) as GameObject;
            var cell_script = CpEmotionTableViewCell.AddComponentTo(obj);
            cell_script.SetupButton();
            // Scroll sounds come through the cell's OnScrollEvent, so every created cell triggers
            // OnScroll while the list scrolls.
            cell_script.OnScrollEvent += this.OnScroll;
            return cell_script.gameObject;
        }

        public override float CellSizeForRowAtIndexPath(int index)
        {
            return this.item_height_;  // 縦方向に表示
        }

        public override int NumberOfRowsInSection ()
        {
            if (null == this.index_sort_list_)
            {
                return 0;
            }
            // With one icon per line this equals the list length, for example 12 IDs give 12 rows;
            // a null list gives 0 rows.
            return this.index_sort_list_.Count / kNumberOfIconsInLine;
        }
        
        public override void DidEndDisplayingCellForRowAtIndexPath(int index)
        {
            var cell = GetCellAtIndex(index) as CpEmotionTableViewCell;
            
            if (null == cell)
            {
                return;
            }

            // Undoes the subscriptions made in CellForRowAtIndexPath, so a reused cell does not
            // raise the same tap through stale handlers or twice.
            cell.OnTapCell -= this.OnCellTaped;
            cell.OnLongTapCell -= this.OnCellLongTaped;
        }
        
        public override ICpTableViewCell CellForRowAtIndexPath(int index)
        {
            var cell = GetCellAtIndex(index) as CpEmotionTableViewCell;
            
            if (null == cell)
            {
                return null;
            }

            cell.CellIndex = index;
            // The index is reset each time the cell is shown, so events report its current row.
            cell.OnTapCell += OnCellTaped;
            cell.OnLongTapCell += OnCellLongTaped;

            return cell;
        }

        public void ReSizeContentLength()
        {
        }

        public override int GetReserveCacheCount()
        {
            // A positive configured count takes precedence; otherwise 16 cells are reserved.
            if (0 < this.contents_cache_count_)
            {
                return this.contents_cache_count_;
            }

            return 16;
        }

        private void OnScroll()
        {
            if (play_se_delegater_ != null)
            {
                play_se_delegater_(CpSoundEnum.kSe_ScrollId);
            }
        }

        /// <summary>
        /// 外部公開メソッド
        /// </summary>
        public void Open(List<ChatEmoTable.ChatEmoData> data)
        {
            this.is_open_ = true;
            if (null == this.sprite_manager_) this.sprite_manager_ = GameObject.FindObjectOfType<CpSpriteManager>();

            Dictionary<int, object> user_data = null;

            for (int i = 0; i < data.Count; i++)
            {
                // Key 0 carries the cell's manage info for row i and key 1 the emotion ID;
                // OnSpriteLoadSuccess reads both back by these keys.
                user_data  = new Dictionary<int, object>()
                {
                    { 0, GetCellManageInfoAtIndex(i) },
                    { 1, data[i].ChatEmoId }
                };

                // Loads are asynchronous, so a cell gets its EmotionId only when its sprite
                // arrives and keeps -1 before that or if the load fails.
                this.sprite_manager_.Load(data[i].BtnIconAssetbundlePath
                                        , this
                                        , user_data);
            }
        }

        /// <summary>
        /// 外部公開メソッド
        /// </summary>
        public void Close()
        {
            this.is_open_ = false;
        }

        public void OnCompleteOpen()
        {
            var table_view = this.gameObject.GetComponent<CpTableView>();
            // Enables the table view that the controller is attached to.
            table_view.enabled = true;
        }

        private void OnCellTaped(int index)
        {
            // スクロール中はタップ無効
            if (false == this.is_scrolled_ && null != this.OnTapCell)
            {
                // Reports the emotion ID stored on the cell rather than the row index, then hides
                // the emotion dialog when one is set.
                var info = GetCellManageInfoAtIndex (index);
                var cell_script = info.CellScript as CpEmotionTableViewCell;
                this.OnTapCell(cell_script.EmotionId);

                if (this.chat_area_ != null)
                {
                    this.chat_area_.HideEmotionDialog();
                }
            }

            // Cleared after every tap, whether or not it was ignored, so only the first tap after
            // a scroll is dropped.
            this.is_scrolled_ = false;
        }

        private void OnCellLongTaped(int index)
        {
            // スクロール中はタップ無効
            if (false == this.is_scrolled_ && null != this.OnLongTapCell)
            {
                // Unlike the short tap, the long tap passes the row index rather than the emotion
                // ID.
                this.OnLongTapCell(index);
            }

            this.is_scrolled_ = false;
        }

        public void OnTweenStart(CpGalsalorTween context)
        {
        }

        public void OnTweenUpdate(float value, CpGalsalorTween context)
        {
         
        }

        public void OnTweenComplete(CpGalsalorTween context)
        {
            // Hides the object only when Close ran before the tween ended; after Open it stays
            // active.
            if (false == this.is_open_)
            {
                this.gameObject.SetActive(false);
            }
        }

        public void OnTweenPause(CpGalsalorTween context)
        {
        }

        #region ICpSpriteManagerListener Members

        //! 情報画像をロードできなかった場合(コンテンツの送出バグ)
        public void OnSpriteLoadFailed(CpResourceURI uri, object user_data)
        {
        }

        //! 情報画像をロードできた場合
        public void OnSpriteLoadSuccess(Sprite[] sprite_list, object user_data)
        {
            // These keyed reads and casts run before the sprite checks and assume the dictionary
            // built in Open.
            var cell_data = user_data as Dictionary<int, object>;
            var info = cell_data[0] as CpCellManageInfo;
            int emotion_id = (int)cell_data[1];

            if (null == sprite_list)
            {
                return;
            }

            if (0 >= sprite_list.Length)
            {
                return;
            }

            // マネージャから受け取ったデータ
            var cell_script = info.CellScript as CpEmotionTableViewCell;
            // The ID is stored only on success; an empty or null list returns above and leaves it
            // unset.
            cell_script.EmotionId = emotion_id;

            var image = info.CellScript.GetComponent<Image>();
            image.sprite = sprite_list[0];
        }

        #endregion
        
        /// <summary>
        /// エモーションボタンの操作を切るか入れるか
        /// </summary>
        /// <param name="state">If set to <c>true</c> state.</param>
        public void SetEnableEmotionIcons(bool state)
        {
            // Covers every cached cell, including ones not currently on screen.
            for (int i = 0; i < this.list_cell_cache_.Count; i++)
            {
                var cell_script = this.list_cell_cache_[i].CellScript as CpEmotionTableViewCell;
                cell_script.SetButtonState(state);
            }
        }
    }
}
