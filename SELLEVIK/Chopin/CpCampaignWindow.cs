/*
 * Builds a popup's scrolling list of code-entry rows: an optional friend-invite row at the top,
 * then one row per campaign, each placed below the last with a gap of 10 and the scroll content
 * sized to fit. Row objects persist between SetUp calls in input_invite_cell_ and cell_list_, so
 * later calls reuse them and only hide rows that are not needed. A click on a row reaches the
 * window through OnSendCode or OnSendInviteCode, which pass it on to this window's own events.
 * Scrolling is switched off during the open and close animations and switched back on once opening
 * finishes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
/**
 * キャンペーンウインドウ
 */
namespace SELLEVIK.Chopin
{
    public class CpCampaignWindow : CpApplicationPopupUIBase {

        [SerializeField, Tooltip("scrollCellPrefab")]
        private GameObject scrollCellPrefab_;

        /// テーブルビューオブジェクト
        [Tooltip("テーブルビューオブジェクト"), SerializeField]
        private UnityEngine.UI.ScrollRect table_view_;

        // コンテンツ
        private List<CpCampaignCell> cell_list_;
        /// <summary>
        /// Invite data from the latest SetUp; null means no invite row is shown.
        /// </summary>
        private FriendInviteTable.FriendInviteData friend_invite_;
        /// <summary>
        /// Made on the first SetUp that has invite data, then kept and reused or hidden on later
        /// calls.
        /// </summary>
        private CpCampaignCell input_invite_cell_;
		public event Action OnClickCloseEvent;
        public event Action<CampaignTable.CampaignData, string> OnSendCodeEvent;
        public event Action<FriendInviteTable.FriendInviteData, string> OnSendInviteCodeEvent;
        public void SetUp(IEnumerable<CampaignTable.CampaignData> campaign_list, 
                          FriendInviteTable.FriendInviteData friend_invite = null)
        {
            this.friend_invite_ = friend_invite;
            // If this child path is missing, FindChild returns null and reading .gameObject
            // throws.
            var content = transform.FindChild("Content/ScrollView/ScrollRect/Content").gameObject;
            // The list is kept between calls so cells made earlier are reused instead of
            // instantiated again.
            this.cell_list_ = this.cell_list_ ?? new List<CpCampaignCell>();
            // Every row uses the height of the first cell placed, so cells of other sizes will
            // overlap or leave gaps.
            var height = 0.0f;
            var count = 0;

            if (this.friend_invite_ != null)
            {
                if (this.input_invite_cell_ == null)
                {
                    var cell_object = Instantiate(this.scrollCellPrefab_, new Vector3(0, 0, 0), Quaternion.identity);
                    this.input_invite_cell_ = cell_object.GetComponent<CpCampaignCell>();
                }

                // height is still 0 here, so the invite cell always sets the row pitch when it is
                // shown.
                if (height == 0)
                {
                    height = this.input_invite_cell_.GetComponent<RectTransform>().sizeDelta.y;
                }

                this.input_invite_cell_.GetComponent<RectTransform>().SetParent(content.transform, false);
                // count is 0 here, so the invite row sits at y = 0 and campaign rows start one
                // pitch below it.
                this.input_invite_cell_.GetComponent<RectTransform>().localPosition = new Vector3(0, -(height + 10) * count, 0);
                this.input_invite_cell_.SetUp(this.friend_invite_);
                this.input_invite_cell_.SetMsgText("コードを入力して下さい");
                // Removing before adding leaves exactly one handler, however often SetUp runs on
                // the same cell.
                this.input_invite_cell_.OnClickInviteEvent -= this.OnSendInviteCode;
                this.input_invite_cell_.OnClickInviteEvent += this.OnSendInviteCode;
                this.input_invite_cell_.gameObject.SetActive(true);
                count++;
            }
            else if (this.input_invite_cell_ != null)
            {
                // The cell is hidden rather than destroyed so a later SetUp with invite data can
                // show it again.
                this.input_invite_cell_.gameObject.SetActive(false);
            }

            var used = 0;
            // campaign_list is read here and again by Count() below, so it must give the same
            // items each time it is enumerated.
            foreach (var campaign in campaign_list)
            {
                CpCampaignCell cell;
                // count includes the invite row when one is shown, so used is the reuse
                // index into cell_list_.
                if (used < this.cell_list_.Count)
                {
                    cell = this.cell_list_[used];
                }
                else
                {
                    var cell_object = Instantiate(this.scrollCellPrefab_, new Vector3(0, 0, 0), Quaternion.identity);
                    cell = cell_object.GetComponent<CpCampaignCell>();
                    this.cell_list_.Add(cell);
                }

                if (height == 0)
                {
                    height = cell.GetComponent<RectTransform>().sizeDelta.y;
                }

                cell.GetComponent<RectTransform>().SetParent(content.transform, false);
                // Example: height 100 and count 2 give y = -(100 + 10) * 2 = -220.
                cell.GetComponent<RectTransform>().localPosition = new Vector3(0, -(height + 10) * count, 0);
                cell.SetUp(campaign);
                cell.SetMsgText("コードを入力して下さい");
            
                // ボタン押したときのイベント登録
                cell.OnClickEvent -= OnSendCode;
                cell.OnClickEvent += OnSendCode;
                cell.gameObject.SetActive(true);
                used++;
                count++;
            }

            // Example: if an earlier call made 5 cells and this one fills 3, cells 3 and 4 are
            // hidden.
            for (var i = used; i < this.cell_list_.Count; i++)
            {
                this.cell_list_[i].gameObject.SetActive(false);
            }

            // Example: height 100 and 3 campaigns give 330, or 440 once the invite row is added
            // below.
            var scroll_height = (height + 10) * campaign_list.Count();
            if (friend_invite != null)
            {
                scroll_height = (height + 10) * (campaign_list.Count() + 1);
            }
            // sizeDelta is a Vector2 struct, so the changed copy has to be written back.
            var size = this.table_view_.content.GetComponent<RectTransform>().sizeDelta;
            size.y = scroll_height;
            this.table_view_.content.GetComponent<RectTransform>().sizeDelta = size;
        }
        
        private void Update()
        {
        }

        /// <summary>
        /// オープン
        /// </summary>
        public override void Open()
        {
            // Scrolling stays off until CompleteOpenAnimation turns it back on.
            this.table_view_.GetComponent<UnityEngine.UI.ScrollRect>().enabled = false;
            base.Open();
        }

        /// <summary>
        /// オープンアニメーション終了時
        /// </summary>
        public override void CompleteOpenAnimation()
        {
            base.CompleteOpenAnimation();
            this.table_view_.GetComponent<UnityEngine.UI.ScrollRect>().enabled = true;
        }

        /// <summary>
        /// クローズ
        /// </summary>
        public override void Close()
        {
            this.table_view_.GetComponent<UnityEngine.UI.ScrollRect>().enabled = false;
            base.Close();
        }

        /// <summary>
        /// 閉じるボタンタップ時
        /// </summary>
        public void OnClose()
        {
            // The check skips the call when nothing has subscribed.
            if (this.OnClickCloseEvent != null)
            {
                this.OnClickCloseEvent();
            }
        }
        
        /// <summary>
        /// キャンペーンコードを送信
        /// </summary>
        private void OnSendCode(CampaignTable.CampaignData campaign, string code)
        {
            if (this.OnSendCodeEvent != null)
            {
                this.OnSendCodeEvent(campaign, code);   
            }
        }

        /// <summary>
        /// 友達招待コードを送信
        /// </summary>
        private void OnSendInviteCode(FriendInviteTable.FriendInviteData data, string code)
        {
            if (this.OnSendInviteCodeEvent != null)
            {
                this.OnSendInviteCodeEvent(data, code);   
            }
        }

        /// <summary>
        /// Detaches this window's handlers from every cell it wired, including hidden ones.
        /// </summary>
        private void OnDestroy()
        {
            if (this.input_invite_cell_ != null)
            {
                this.input_invite_cell_.OnClickInviteEvent -= this.OnSendInviteCode;
            }

            if (cell_list_ == null)
            {
                return;
            }

            foreach (var cell in cell_list_)
            {
                cell.OnClickEvent -= OnSendCode;
            }
        }
    }
}
