/*
 * Shows one raid entry in a recycled scroll list: dungeon name, enemy sprite, level and HP gauge,
 * arrival user and badges, plus either a live countdown or a fixed finished-battle result. Create
 * instantiates the prefab from Resources and places it under a parent. Awake binds the child
 * parts, hides the badges, and wires a click-to-select stream and a per-frame countdown. Both
 * streams do nothing until Setup assigns RaidInfo, and Setup also stores owner_, which the
 * countdown reads server time from. Setup can run many times on the same cell, so it resets badges
 * and replaces the HP subscription each call.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// レイドリストセル
    /// </summary>
    public class RaidListCell : CpScrollRectRecycleCellBase
    {
		/// <summary>
		/// Resource path loaded by Create; RaidListPopup also passes it to the recycle table as the
		/// cell prefab.
		/// </summary>
		public static string kPrefabPath = "UI/Raid/RaidListCell";
        /// <summary>
        /// UI子パーツ
        /// </summary>
        private class Components : ITransformToClassBinder
        {
            /// <summary>
            /// セルボタン
            /// </summary>
            public Button cell_button;

            /// <summary>
            /// ボタンが押せることを表す矢印
            /// </summary>
            public Image button_enable_arrow;

            /// <summary>
            /// 新規獲得の方
            /// </summary>
            public Transform new_badge;

            /// <summary>
            /// 結果が失敗の時のラベル
            /// </summary>
            public Transform result_failed_badage;

            /// <summary>
            /// 結果が成功の時のラベル
            /// </summary>
            public Transform result_success_badage;

            /// <summary>
            /// 時間テキスト
            /// </summary>
            public Text time_text;

            /// <summary>
            /// ダンジョン名テキスト
            /// </summary>
            public Text dungeon_name_text;

            /// <summary>
            /// 相手のキャラクター
            /// </summary>
            public Image enemy_image;

            /// <summary>
            /// 相手のLvテキスト
            /// </summary>
            public Text enemy_level_text;

            /// <summary>
            /// 相手のHP現在値
            /// </summary>
            public Text current_hp_text;

            /// <summary>
            /// 相手のHP最大値
            /// </summary>
            public Text max_hp_text;

            /// <summary>
            /// 相手のHPゲージ
            /// </summary>
            public Image hp_gage_image;

            /// <summary>
            /// 到着ユーザ名テキスト
            /// </summary>
            public Text arrival_user_name_text;

            /// <summary>
            /// 挑戦者のギルドメンバーバッジ
            /// </summary>
            public Transform guild_member_badge;
            
            /// <summary>
            /// 挑戦者が自身だった際のバッジ
            /// </summary>
            public Transform myself_image;
        }

        /// <summary>
        /// UIコンポーネント
        /// </summary>
        private readonly Components ui_ = new Components();

        /// <summary>
        /// 選択時発火
        /// </summary>
        public Subject<RaidInfo> OnSelectEvent { get; private set; }

        /// <summary>
        /// レイド情報
        /// </summary>
        public RaidInfo RaidInfo { get; private set; }

        /// <summary>
        /// モデル作成
        /// </summary>
        private void Awake()
        {
            // Fills ui_ from this transform's child hierarchy; every later line in Awake
            // dereferences those fields.
            ui_.Bind(transform);
            // When the root object has its own Button, that button is used as cell_button.
            gameObject.TryGetComponent<Button>(button => { ui_.cell_button = button; });
			// Badges start hidden; Setup decides which ones to show.
			ui_.new_badge.gameObject.SetActive(false);
			ui_.result_failed_badage.gameObject.SetActive(false);
			ui_.result_success_badage.gameObject.SetActive(false);

            // Created in Awake, so anyone subscribing, such as RaidListPopup's instantiate
            // callback, must do so after Awake has run.
            OnSelectEvent = new Subject<RaidInfo>();
            // Clicks before the first Setup are dropped by the null filter, so OnSelectEvent never
            // carries null.
            ui_.cell_button.OnClickAsObservable().Where(_ => RaidInfo != null).Subscribe(_ =>
			{
				OnSelectEvent.OnNext(RaidInfo);
			});
            // Runs every frame while the entry has a close time. Because RaidInfo and owner_ are
            // set together in Setup, the filter also guarantees owner_ is set. For example, close
            // time 12:30:00 and server time 12:10:15 give 00:19:45, which is passed to
            // GetTimeLeftString.
            this.UpdateAsObservable().Where(_ => RaidInfo != null && RaidInfo.EnemyCloseTime != DateTime.MinValue).Select(_ => owner_.GetServerTimeUpdater().GetServerDateTime()).Subscribe(server_date_time =>
            {
                ui_.time_text.text = StringUtil.GetTimeLeftString( RaidInfo.EnemyCloseTime - server_date_time );
            });
            this.OnDestroyAsObservable().Subscribe(_ =>
            {
                // Completing the subject on destroy ends every subscriber's stream along with the
                // cell.
                OnSelectEvent.OnCompleted();
            });
        }

        /// <summary>
        /// A negative sibling_index appends the cell as the last child; zero or more inserts it at
        /// that position.
        /// </summary>
        public static RaidListCell Create(GameObject parent, int sibling_index = -1)
        {
            GameObject go = Instantiate(Resources.Load<GameObject>(kPrefabPath));
            // Passing false keeps the prefab's local position, rotation and scale instead of
            // preserving its world placement.
            go.transform.SetParent(parent.transform, false);

			RaidListCell cell = go.GetComponent<RaidListCell>();
			// Adds the component when the prefab lacks it, so the result is never null.
			if (cell == null) cell = go.AddComponent<RaidListCell>();

            if (sibling_index < 0)
            {
                cell.transform.SetAsLastSibling();
            }
            else
            {
                cell.transform.SetSiblingIndex(sibling_index);
            }

            return cell;
        }
		
        /// <summary>
        /// フォーマット
        /// </summary>
        /// <param name="owner">Owner</param>
        /// <param name="raid_info">レイド情報</param>
        /// <param name="is_enable_button">ボタンを有効にするかどうか</param>
        /// <param name="is_enable_new_badge">新規獲得バッジを有効にするかどうか</param>
        public void Setup(CpApplicationUIBase owner, RaidInfo raid_info, bool is_enable_button = true, bool is_enable_new_badge = false )
        {
            // Kept for the countdown in Awake, which reads server time through it.
            owner_ = owner;
            RaidInfo = raid_info;

            // Turning off the Button component leaves the cell visible but unclickable; the arrow
            // is shown only when clicks are allowed.
            ui_.cell_button.enabled = is_enable_button;
            ui_.button_enable_arrow.gameObject.SetActive(is_enable_button);
			// The new badge needs both the caller's flag and the entry's IsNew.
			ui_.new_badge.gameObject.SetActive( is_enable_new_badge && raid_info.IsNew );

            // Only finished battles (no close time, valid condition) get a result badge and fixed
            // text. Otherwise the per-frame countdown writes time_text and both result badges are
            // hidden.
            if (RaidInfo.EnemyCloseTime == DateTime.MinValue && raid_info.EnemyConditionType != EnumDefine.QUEST_RAID_ENEMY_CONDITION_TYPE.INVALID)
            {
                // KILLED shows the success badge and the elapsed time in whole minutes, for
                // example 95.7 minutes becomes 95. Any other valid condition shows the failed
                // badge and the timeout text.
                if (raid_info.EnemyConditionType == EnumDefine.QUEST_RAID_ENEMY_CONDITION_TYPE.KILLED)
                {
					ui_.result_failed_badage.gameObject.SetActive(false);
					ui_.result_success_badage.gameObject.SetActive(true);
					ui_.time_text.text = string.Format(TextTablePeer.GetText(TextTablePeer.KEY.QUEST_RAID_LIST_ELAPSED_TIME), string.Format( TextTablePeer.GetText(TextTablePeer.KEY.SYSTEM_DATE_TIME_MINUTE), (int)RaidInfo.EnemyElapsedTime.TotalMinutes ) );
                }
                else
                {
					ui_.result_failed_badage.gameObject.SetActive(true);
					ui_.result_success_badage.gameObject.SetActive(false);
					ui_.time_text.text = TextTablePeer.GetText(TextTablePeer.KEY.QUEST_RAID_LIST_TIME_OUT);
				}
            }
            else
            {
                // Both badges are hidden explicitly, because a recycled cell may still show the
                // result badge from its previous entry.
                ui_.result_failed_badage.gameObject.SetActive(false);
                ui_.result_success_badage.gameObject.SetActive(false);
            }

            ui_.dungeon_name_text.text = RaidInfo.WorldDungeonData.WorldDungeonName;
            // An empty sprite array leaves the image unchanged.
            owner.LoadSprite(RaidInfo.EnemyCharacterData.PrefabName, (Sprite[] sprites) =>
            {
                if (sprites.Length > 0)
                {
                    ui_.enemy_image.sprite = sprites[0];
                }
            });
            ui_.enemy_level_text.text = RaidInfo.EnemyCharacterData.Level.ToString();

            // Disposes the previous entry's HP subscription first, so a recycled cell no longer
            // follows the old enemy's HP.
            if (disposable_EnemyCurrentHp_ != null)
            {
                disposable_EnemyCurrentHp_.Dispose();
            }
            // Each emitted HP value refreshes the texts and the gauge. For example, hp 2500
            // against a maximum of 10000 gives a fill of 0.25. AddTo ties the subscription to the
            // cell's lifetime.
            disposable_EnemyCurrentHp_ = RaidInfo.EnemyCurrentHp.Subscribe(hp =>
            {
                ui_.current_hp_text.text = hp.ToString();
                ui_.max_hp_text.text = RaidInfo.EnemyCharacterData.Hp.ToString();
                ui_.hp_gage_image.fillAmount = (float)hp / (float)RaidInfo.EnemyCharacterData.Hp;
            }).AddTo(this);

            ui_.arrival_user_name_text.text = RaidInfo.ArrivalUserName;
			ui_.guild_member_badge.gameObject.SetActive( raid_info.IsArrivalGuildMember );
			ui_.myself_image.gameObject.SetActive( raid_info.IsArrivalMyself );
		}

		/// <summary>
		/// Assigned only in Setup.
		/// </summary>
		private CpApplicationUIBase owner_;
        private System.IDisposable disposable_EnemyCurrentHp_;
    }
}
