using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UniRx;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// 上位プレイヤー表示データクラス
    /// </summary>
    public class RaidResultCellPlayer
    {

        public class Component : ITransformToClassBinder
        {

            /// <summary> 左プレイヤー表示用根Transform </summary>
            public Transform left;

            /// <summary> 左プレイヤーのジョブアイコン </summary>
            public UnityEngine.UI.Image left_icon;

            /// <summary> 左プレイヤー名前 </summary>
            public UnityEngine.UI.Text left_text;

            /// <summary> 右プレイヤー表示用根Transform </summary>
            public Transform right;

            /// <summary> 右プレイヤーのジョブアイコン </summary>
            public UnityEngine.UI.Image right_icon;

            /// <summary> 右プレイヤー名前 </summary>
            public UnityEngine.UI.Text right_text;

        }

        /// <summary>
        /// This one instance is rebound to a new cell on every Initialize, so its fields only ever
        /// point at the most recently initialized cell.
        /// </summary>
        private Component component_ = new Component();

        /// <summary>
        /// Set this before Initialize is called with a positive job ID, because the icon sprites
        /// are loaded through it.
        /// </summary>
        public CpApplicationPopupUIBase Base { set; get; }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="target"> ユーザデータのTransform </param>
        /// <param name="left_job_id"> 左ジョブID </param>
        /// <param name="left_name"> 左プレイヤー名 </param>
        /// <param name="right_job_id"> 右ジョブID </param>
        /// <param name="right_name"> 右プレイヤー名 </param>
        public void Initialize(Transform target, int left_job_id, string left_name, int right_job_id, string right_name)
        {

            //-----------

            component_.Bind(target.transform);

            // ジョブアイコン読み込み
            SetJobicon(left_job_id, component_.left_icon);

            // 名前
            component_.left_text.text = left_name;

            //-----------

            // ジョブアイコン読み込み
            SetJobicon(right_job_id, component_.right_icon);

            // 名前
            component_.right_text.text = right_name;

            // 右が空の場合表示しない
            if (string.IsNullOrEmpty(right_name))
                component_.right.gameObject.SetActive(false);

        }

        /// <summary>
        /// ジョブアイコン読み込み
        /// </summary>
        /// <param name="job_id"> job_id </param>
        /// <param name="img"> ジョブアイコンのImage </param>
        private void SetJobicon(int job_id, Image img)
        {
            // A job ID of zero or less skips the table lookup and the load, leaving the Image's
            // current sprite in place.
            if (job_id <= 0)
                return;

            var data = JobTablePeer.GetByPrimaryKey(job_id);

            // The load completes through a callback, possibly after Initialize returns. The lambda
            // captures img, so each load writes into the Image it was started for, even after
            // component_ is rebound.
            Base.LoadSprite(
                data.ThumbPath,
                (Sprite[] sps) =>
                {

                    // A null or empty result leaves the sprite unchanged; only the first sprite of
                    // a non-empty result is used.
                    if (sps != null && sps.Length != 0)
                        img.sprite = sps[0];

                });

        }

    }

    public class RaidResultCellTitle
    {

        public class Component : ITransformToClassBinder
        {

            /// <summary> タイトル表示テキスト </summary>
            public UnityEngine.UI.Text text;

        }

        private Component component_ = new Component();


        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="target"> ユーザデータのTransform </param>
        /// <param name="title"> 表示するタイトル </param>
        public void Initialize(Transform target, string title)
        {

            component_.Bind(target.transform);

            component_.text.text = title;

        }

    }

    /// <summary>
    /// 詳細把握ポップアップ
    /// </summary>
    public class RaidResultPopup
        : CpApplicationPopupUIBase
    {

        public class Component : ITransformToClassBinder
        {

            /// <summary> 概要生成ヘッダータイトル文言 </summary>
            public UnityEngine.UI.Text title_txt;

            /// <summary> RaidListCell 生成Locator </summary>
            public Transform RaidListCell_locator;

            /// <summary> Scroll View </summary>
            public ScrollRect scroll_view;

            /// <summary> プレハブ展開 </summary>
            public Transform content;

            /// <summary> 閉じるボタン </summary>
            public UnityEngine.UI.Button close_button;

            /// <summary> "閉じるボタンの文言 "/ </summary>
            public UnityEngine.UI.Text close_button_text;

        }

        private Component component_ = new Component();

        #region [Property]

        /// <summary> タイトルcellプレハブ </summary>
        private GameObject title_cell;

        /// <summary> プレイヤー情報cellプレハブ </summary>
        private GameObject player_detail_cell;

        /// <summary> パラメータcellプレハブ </summary>
        private GameObject param_cell;

        /// <summary> 参加者なし表示cellプレハブ </summary>
        private GameObject non_user_cell;
        #endregion [Property]

        /// <summary>
        /// 起動時の処理
        /// </summary>
        private void Awake()
        {

            // Binding has to happen first, since SetScrollViewEnable reads component_.scroll_view.
            component_.Bind(transform);

            // スクロールビューを無効化する
            // (内容が領域を上回った時にパネルが自動移動してしまうため)
            this.SetScrollViewEnable(false);

            // 必要なPrefabを保持しておく
            this.title_cell = Resources.Load<GameObject>("UI/Raid/RaidResultCellTitle");
            // Prefabs are loaded once here, so Setup and the Set* helpers depend on Awake having
            // already run.
            this.player_detail_cell = Resources.Load<GameObject>("UI/Raid/RaidResultCellPlayer");
            this.param_cell = Resources.Load<GameObject>("UI/Raid/RaidResultCellParameter");
            this.non_user_cell = Resources.Load<GameObject>("UI/Raid/RaidResultCellNonUser");

        }

        /// <summary>
        /// スクロールビューの有効化フラグ変更
        /// </summary>
        /// <param name="enable">
        /// true : 有効化する
        /// false : 無効化する
        /// </param>
        public void SetScrollViewEnable(bool enable)
        {
            // A disabled ScrollRect stops moving the content on its own; pass true to restore
            // scrolling.
            component_.scroll_view.enabled = enable;
        }

        /// <summary>
        /// "リザルト詳細ページの情報初期化
        /// </summary>
        /// <param name="OnClose">
        /// 閉じるボタン押下時に呼ばれるコールバック
        /// </param>
        /// <param name="user_info"> ユーザ情報 </param>
        /// <param name="response"> 討伐詳細情報 </param>
        public void Setup(System.Action OnClose, CpUserInfo user_info, GetRaidSubjugateDetailResponse response)
        {

            // One handler of each kind serves every cell of that kind; each Set* call rebinds it
            // to a freshly instantiated cell.
            var title_cell_handler = new RaidResultCellTitle();
            var player_detail_cell_handler = new RaidResultCellPlayer();
            var parameter_cell_ahndler = new RaidResultCellParameter();
            player_detail_cell_handler.Base = this;

            // ボス情報
            CreateRaidInfo(response, user_info);
            
            // 討伐報酬獲得プレイヤー
            SetTitle(title_cell_handler, TextTablePeer.GetText(TextTablePeer.KEY.RAID_DETAIL_TITLE2));
            // Rows show in call order, because each new cell is parented last under content.
            SetPartyData(title_cell_handler, player_detail_cell_handler, response.finishUserList);

            // MVP報酬獲得プレイヤー
            SetTitle(title_cell_handler, TextTablePeer.GetText(TextTablePeer.KEY.RAID_DETAIL_TITLE3));
            // The true flag shows the value as damage.
            SetParameter(parameter_cell_ahndler, true, response.mvpUserDamage);
            SetPartyData(title_cell_handler, player_detail_cell_handler, response.mvpUserList);

            // ギルドメンバーの与ダメージ平均値
            SetTitle(title_cell_handler, TextTablePeer.GetText(TextTablePeer.KEY.RAID_DETAIL_TITLE4));
            SetParameter(parameter_cell_ahndler, true, response.ownDamage);

            // 参加ギルドメンバー数
            SetTitle(title_cell_handler, TextTablePeer.GetText(TextTablePeer.KEY.RAID_DETAIL_TITLE5));
            // The false flag shows the member count as a plain value rather than damage.
            SetParameter(parameter_cell_ahndler, false, response.guildMemberCnt);

            //-----------
            // 閉じるボタン

            // 閉じるボタン押下時の処理
            this.component_.close_button
                .OnClickAsObservable()
                // on_closeがnullの時は処理しないように条件指定.
                .Where(_ => OnClose != null)
                .Subscribe(_ => {

                    // ポップアップが閉じたことを外部に伝播する
                    OnClose();

                })
                .AddTo(gameObject);

        }

        /// <summary>
        /// レイドカード生成
        /// </summary>
        /// <param name="response"> 討伐詳細情報 </param>
        /// <param name="user_info"> ユーザ情報 </param>
        private void CreateRaidInfo(GetRaidSubjugateDetailResponse response, CpUserInfo user_info)
        {

            // The boss card goes under its own locator, outside the scroll content that holds the
            // other rows.
            RaidListCell
                .Create(this.component_.RaidListCell_locator.gameObject, -1)
                .Setup(this, (new RaidInfo()).ImportReflection(response, user_info), false, false);

        }

        /// <summary>
        /// 見出し生成
        /// </summary>
        /// <param name="binder"> バインド </param>
        /// <param name="title"> 見出し </param>
        private void SetTitle(RaidResultCellTitle binder, string title)
        {

            // 生成
            var prefab = UnityEngine.Object.Instantiate(this.title_cell);

            // 情報をセットアップ
            binder.Initialize(prefab.transform, title);

            // 生成したものをスクロールビュー生成コンポーネントへ移動
            prefab.transform.SetParent(component_.content);

        }

        /// <summary>
        /// プレイヤー生成
        /// </summary>
        /// <param name="binder"> バインド </param>
        /// <param name="left_job_id"> 左ジョブID </param>
        /// <param name="left_name"> 左プレイヤー名 </param>
        /// <param name="right_job_id"> 右ジョブID </param>
        /// <param name="right_name"> 右プレイヤー名 </param>
        private void SetUser(RaidResultCellPlayer binder, int left_job_id, string left_name, int right_job_id, string right_name)
        {

            // 生成
            var prefab = UnityEngine.Object.Instantiate(this.player_detail_cell);

            // 情報をセットアップ
            binder.Initialize(prefab.transform, left_job_id, left_name, right_job_id, right_name);

            // 生成したものをスクロールビュー生成コンポーネントへ移動
            prefab.transform.SetParent(component_.content);

        }

        /// <summary>
        /// パラメータ生成
        /// </summary>
        /// <param name="binder"> バインド </param>
        /// <param name="is_damage"> true : ダメージのみ / false : 通常 </param>
        /// <param name="param"> パラメータ </param>
        private void SetParameter(RaidResultCellParameter binder, bool is_damage, long param)
        {

            // 生成
            var prefab = UnityEngine.Object.Instantiate(this.param_cell);

            // 情報をセットアップ
            binder.Initialize(prefab.transform, is_damage, param);

            // 生成したものをスクロールビュー生成コンポーネントへ移動
            prefab.transform.SetParent(component_.content);

        }

        /// <summary>
        /// 参加者がいないときのテキスト表示
        /// </summary>
        /// <param name="binder"> バインド </param>
        /// <param name="title"> タイトル </param>
        private void SetNonUserText(RaidResultCellTitle binder, string title)
        {

            // 生成
            var prefab = UnityEngine.Object.Instantiate(this.non_user_cell);

            // 情報をセットアップ
            binder.Initialize(prefab.transform, title);

            // 生成したものをスクロールビュー生成コンポーネントへ移動
            prefab.transform.SetParent(component_.content);

        }

        /// <summary>
        /// 取得者設定
        /// </summary>
        /// <param name="cell_title"> タイトル表示場所 </param>
        /// <param name="cell_player"> プレイヤー情報表示場所 </param>
        /// <param name="list"> プレイヤー一覧 </param>
        private void SetPartyData(RaidResultCellTitle cell_title, RaidResultCellPlayer cell_player, List<RaidUserInfoList> list)
        {

            // ダミープレイヤー情報
            var dummy_player = new RaidUserInfoList();

            // リストに何も入ってない場合
            if(list.Count == 0)
                SetNonUserText(cell_title, TextTablePeer.GetText(TextTablePeer.KEY.RAID_DETAIL_TITLE6));

            
            
            // プレイヤーを左右交互に挿入していく
            for (int i = 0; i < list.Count; i += 2)
            {

                // 右にプレイヤーが居る場合
                if (i + 1 < list.Count)
                    dummy_player = list[i + 1];

                // 空白にする
                else
                    dummy_player.nickname = string.Empty;

                // Players are shown two per row. Five players give rows (0,1), (2,3) and (4,
                // blank), and an empty right name hides that row's right half.
                SetUser(cell_player, list[i].jobId, list[i].nickname, dummy_player.jobId, dummy_player.nickname);

            }

        }

    }

}
