/*
 * Drives the gacha top screen. It covers the header with the selected gacha's job icon and name,
 * the history, lineup and help buttons, and the per-rarity ability experience table. Awake creates
 * the GachaDetails panel once and routes its panel changes into _OnChangePanel. _OnChangePanel
 * refreshes the header and then raises OnChangePanel. SetUp runs after Awake: it clears external
 * handlers, stores the scene and state machine, reruns the panel setup only when the page really
 * changed or is forced, and always refreshes the experience table. CheckProperty tests equipment
 * capacity and currency before a draw.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	using SELLEVIK.Chopin.Core;

	/// <summary>
	/// ガチャトップのビュー制御.
	/// </summary>
	public class CpGachaTop : CpApplicationAnimatorUIBase
	{
		[SerializeField]
		[Tooltip("TIPS_STRING")]
		private Button change_page_btn_var;
		[SerializeField]
		[Tooltip("TIPS_STRING")]
		private Text change_page_txt_var;
		[SerializeField]
		[Tooltip("TIPS_STRING")]
		private Image gacha_icon_var;
		[SerializeField]
		[Tooltip("TIPS_STRING")]
		private Text gacha_name_var;
		[SerializeField]
		[Tooltip("TIPS_STRING")]
		private GameObject gacha_name_container;
		[SerializeField]
		[Tooltip("TIPS_STRING")]
		private Button rireki_btn_var;
		[SerializeField]
		[Tooltip("TIPS_STRING")]
		private Button list_btn_var;
		[SerializeField]
		[Tooltip("TIPS_STRING")]
		private Button btn_help_var;
		[SerializeField]
		private Transform gacha_panel_locator_;
		[SerializeField]
		private GameObject gacha_panel_base_;
		[SerializeField]
		private Text rank_ssj_txt_var;
		[SerializeField]
		private Text rank_ss_txt_var;
		[SerializeField]
		private Text rank_sj_txt_var;
		[SerializeField]
		private Text rank_s_txt_var;
		[SerializeField]
		private Text rank_a_txt_var;
		[SerializeField]
		private Text rank_b_txt_var;

		/// <summary>
		/// Created once in Awake and kept for the lifetime of the view.
		/// </summary>
		public GachaDetails GachaDetails { get; private set; }
		/// <summary>
		/// -1 means no page has been set up yet; SetAbilityGachaExp does nothing until SetUp
		/// assigns an index.
		/// </summary>
		private int current_page_index_ = -1;
		private List<GachaMenuInfo> menu_inf_list_;
		/// <summary>
		/// The last gacha shown in the header. It lets repeated change events be skipped and lets
		/// SetUp detect that the menu at the same index now differs.
		/// </summary>
		private GachaInfo before_gacha_;
		/// <summary>
		/// Stays null when header/getexp is not found, which is why SetActiveGetExpViewer checks
		/// it.
		/// </summary>
		private GameObject get_exp_ob_;

		/// <summary>
		/// パネルのロケーターを取る.
		/// </summary>
		/// <value>The panel locator.</value>
		public Transform PanelLocator { get { return gacha_panel_locator_; } }
		/// <summary>
		/// パネルが変更する前のイベント.
		/// </summary>
		public event System.Action<GachaInfo> OnChangePanel;
		/// <summary>
		/// 押されたボタンを知りたいとき.
		/// </summary>
		public event System.Action OnClickGachaHistoryEvent;
		/// <summary>
		/// ガチャラインナップが押されたとき.
		/// </summary>
		public event System.Action<GachaInfo> OnClickGachaLineUpEvenet;

		/// <summary>
		/// イベントのクリア.
		/// </summary>
		public void ClearAllEvents()
		{
			// Nulling the events drops every subscriber. SetUp calls this first, so handlers must
			// be attached after each SetUp.
			OnChangePanel = null;
			OnClickGachaHistoryEvent = null;
			OnClickGachaLineUpEvenet = null;
		}

		/// <summary>
		/// ガチャシーンを設定.
		/// </summary>
		public IGachaScene Scene { get; set; }

		/// <summary>
		/// ステートマシン.
		/// </summary>
		/// <value>The fsm.</value>
		public CpStateMachine<CpSceneBaseFsm> Fsm { get; set; }

		/// <summary>
		/// 初期化.
		/// </summary>
		private void Awake()
		{
			// The panel is instantiated only once, even if Awake logic runs again.
			if (GachaDetails == null)
			{
				GachaDetails = Instantiate(gacha_panel_base_).GetComponent<GachaDetails>();
				GachaDetails.GetComponent<RectTransform>().SetParent(gacha_panel_locator_, false);
				// Panel switches inside GachaDetails reach the header through this assignment.
				GachaDetails.OnChangeGacha = _OnChangePanel;
			}

			transform.TryFind("header/getexp", (tran) =>
			{
				get_exp_ob_ = tran.gameObject;
			});

			// Runtime listeners are cleared before adding, so code registers only one help
			// handler.
			btn_help_var.onClick.RemoveAllListeners();
			btn_help_var.onClick.AddListener(() =>
			{
				// Relies on Scene, which is assigned in SetUp, so the button works only after
				// SetUp.
				Scene.Base.ShowHelpDetail(HelpTablePeer.KEY.ABOUT_GACHA_EXP_79, () => { });
			});
		}

		/// <summary>
		/// セットアップ.
		/// </summary>
		/// <param name="scene">Scene.</param>
		/// <param name="executer">Executer.</param>
		/// <param name="fsm">Fsm.</param>
		/// <param name="default_page_index">Default page index.</param>
		/// <param name="gacha_detail_force_setup"></param>
		public void SetUp(IGachaScene scene,
						IGachaExecuter executer,
						CpStateMachine<CpSceneBaseFsm> fsm,
						int main_job_id,
						int default_page_index = 0,
						bool gacha_detail_force_setup = false,
						bool change_gacha_type = false)
		{
			//イベントをクリアしておく.
			ClearAllEvents();
			Scene = scene;
			Fsm = fsm;

			//アサシンしか設定できないのでページ遷移ボタンは非表示
			change_page_btn_var.gameObject.SetActive(false);

			// Example: if the current index is 0, SetUp gets 0 and the gacha type is unchanged,
			// the page counts as the same, and the check below may still reverse that.
			bool same_current_page_index = false;

			if (current_page_index_ == default_page_index && change_gacha_type == false)
				same_current_page_index = true;

			//↑のみではダメな時の為にガチャサーバーにあるデータで確認する
			if (before_gacha_ != null && same_current_page_index == true)
			{
				// The menu id at the requested index is compared with the last shown gacha, so a
				// server list whose order changed still forces a fresh setup. The index must lie
				// within gachaMenuList.
				int page_id = scene.GachaMaster.gachaOpenList.gachaMenuList[default_page_index].gacha_menu_id;
				if (before_gacha_.gacha_menu_id != page_id)
				{
					same_current_page_index = false;
				}
			}

			//同じシーンを表示するタイミングがある場合は、GachaDetailはセットアップしない.
			if (!same_current_page_index || gacha_detail_force_setup)
			{
				// Button listeners are re-registered only on this path; a skipped setup keeps the
				// earlier ones.
				current_page_index_ = default_page_index;

				/// 遷移ボタンのイベント登録.
				rireki_btn_var.onClick.RemoveAllListeners();
				rireki_btn_var.onClick.AddListener(OnClickGachaHistory);

				/// ガチャ画像表示遷移ボタンのイベント登録.
				list_btn_var.onClick.RemoveAllListeners();
				list_btn_var.onClick.AddListener(OnClickGachaLineUp);

				//ガチャ画像の設定.
				GachaDetails.Setup(scene, executer, default_page_index, same_current_page_index, main_job_id);
			}
			//経験値表示の更新.
			SetAbilityGachaExp();
		}

		/// <summary>
		/// 表示/非表示を切り替える.
		/// </summary>
		/// <param name="active"></param>
		public void SetActiveGetExpViewer(bool active)
		{
			// Does nothing when the header object was not found in Awake.
			if (get_exp_ob_ != null)
			{
				get_exp_ob_.SetActive(active);
			}
		}

		/// <summary>
		/// アビリティガチャの経験値.
		/// </summary>
		private void SetAbilityGachaExp()
		{
			// Skipped until SetUp has chosen a page.
			if (current_page_index_ < 0)
			{
				return;
			}
			//重複する事があるので、逐一初期化する
			rank_ssj_txt_var.text = string.Empty;
			rank_ss_txt_var.text = string.Empty;
			rank_sj_txt_var.text = string.Empty;
			rank_s_txt_var.text = string.Empty;
			rank_a_txt_var.text = string.Empty;
			rank_b_txt_var.text = string.Empty;

			// Reads the experience list of the current menu page. A null list leaves every text
			// empty.
			var experience_infoes = Scene.GachaMaster.gachaOpenList.gachaMenuList[current_page_index_].experienceList;
			if (experience_infoes == null)
			{
				return;
			}
			foreach (var exp in experience_infoes)
			{
				// SS and S entries go to separate texts depending on job_limited == 1. A and B
				// have one text each, and other rarities are ignored. For example, an SS entry
				// with job_limited 1 and experience 50 shows "50" in the SS job text, and a later
				// entry of the same kind overwrites an earlier one.
				switch ((EnumDefine.RARITY)exp.rarity_id)
				{
					case EnumDefine.RARITY.SS:
						if (exp.job_limited == 1)
						{
							rank_ssj_txt_var.text = exp.experience.ToString();
						}
						else
						{
							rank_ss_txt_var.text = exp.experience.ToString();
						}
						break;
					case EnumDefine.RARITY.S:
						if (exp.job_limited == 1)
						{
							rank_sj_txt_var.text = exp.experience.ToString();
						}
						else
						{
							rank_s_txt_var.text = exp.experience.ToString();
						}
						break;
					case EnumDefine.RARITY.A:
						rank_a_txt_var.text = exp.experience.ToString();
						break;
					case EnumDefine.RARITY.B:
						rank_b_txt_var.text = exp.experience.ToString();
						break;
				}
			}
		}

		/// <summary>
		/// ガチャラインナップが押された.
		/// </summary>
		private void OnClickGachaLineUp()
		{
			Scene.Base.PlaySE(CpSoundEnum.kOkSoundId);
			bool circus = false;
			// The lineup state is opened directly for the gacha the panel currently shows.
			var lineup_state = new CpGachaSceneFsm.GachaLineup(Scene);
			GachaInfo inf = this.GachaDetails.GetCurrentGachaInfo();
			LineupParam param = new LineupParam();
			// Every parameter except the gacha id is zero.
			param.ExtraFlag = 0;
			param.LineupGachaId = inf.gacha_id;
			param.LineupType = 0;
			param.RarityID = 0;
			lineup_state.Open(param, () => { }, circus);
		}

		/// <summary>
		/// ガチャ履歴表示.
		/// </summary>
		private void OnClickGachaHistory()
		{
			Scene.Base.PlaySE(CpSoundEnum.kOkSoundId);
			// A subscribed handler replaces the default behaviour entirely. Without one, the
			// GachaHistory scene is pushed with a no-op callback.
			if (OnClickGachaHistoryEvent != null)
				OnClickGachaHistoryEvent();
			else
			{
				//デフォルトのステート.
				CpGachaHistorySceneFsm.CpGachaHistoryParam his_param = new CpGachaHistorySceneFsm.CpGachaHistoryParam();
				his_param.callback = () => { };
				Scene.Base.PushScene("GachaHistory", his_param);
			}
		}

		/// <summary>
		/// ガチャを引けるかどうかを判定.
		/// </summary>
		/// <returns><c>true</c>, if property was checked, <c>false</c> otherwise.</returns>
		/// <param name="inf">Inf.</param>
		public CpGachaSceneFsm.GACHA_ERROR CheckProperty(GachaActionInfo inf, bool is_equipment)
		{
			// Capacity is checked first, so a full equipment box returns OVER_EQUIP even when
			// currency is short. For example, a maximum of 300 with 300 owned fails.
			if (is_equipment &&
			  Scene.Base.GetGameMain().UserInfo.MaxEquipmentCount <= Scene.Base.GetGameMain().UserInfo.EquipmentContainer.EquipmentCount)
			{
				//装備保持数オーバー.
				return CpGachaSceneFsm.GACHA_ERROR.OVER_EQUIP;
			}

			//お金の消費タイプでの判定
			if (inf.acid == (int)EnumDefine.ASSET_CATEGORY.GIL)
			{
				//ギルが足りるかどうか.
				if (Scene.Base.GetGameMain().UserInfo.UserGil.Value < inf.num)
				{
					// Fails only when gil is strictly below the cost, so an exact amount passes.
					return CpGachaSceneFsm.GACHA_ERROR.GIL;
				}
			}
			else if (inf.acid == (int)EnumDefine.ASSET_CATEGORY.CRYSTAL)
			{
				//クリスタルが足りるかどうか.
				if (Scene.Base.GetGameMain().UserInfo.UserGem.Value < inf.num)
				{
					// Crystal uses the same strict comparison against the gem balance.
					return CpGachaSceneFsm.GACHA_ERROR.GEM;
				}
			}
			// Any other currency category is not checked and reports no error.
			return CpGachaSceneFsm.GACHA_ERROR.NON;
		}

		/// <summary>
		/// ガチャパネルが変わった時に発行されるイベント.
		/// </summary>
		/// <param name="gacha">Gacha.</param>
		private void _OnChangePanel(GachaInfo gacha)
		{
			//初期化時に起こるイベント
			if (before_gacha_ != null && gacha.gacha_id == before_gacha_.gacha_id)
			{
				// A repeat event for the gacha already shown is ignored, which also leaves
				// before_gacha_ unchanged.
				return;
			}
			before_gacha_ = gacha;
			// The icon is hidden until the new sprite has loaded, so the previous gacha's icon is
			// never shown.
			gacha_icon_var.gameObject.SetActive(false);
			string path = string.Empty;

			//ユーザーデータのジョブテーブルからアイコンを取ってくるようにする
			int roll_id = 0;
			// Job id 0 is looked up as Roll.OTHER in the job table.
			if (gacha.job_id == 0)
			{
				roll_id = (int)EnumDefine.Roll.OTHER;
			}
			else
			{
				roll_id = gacha.job_id;
			}
			var albs_info = JobTablePeer.GetByPrimaryKey(roll_id);
			path = albs_info.thumb_path_;
			LoadSprite(path, (sps) =>
			 {
				 // The icon is shown only if the load returns at least one sprite, and the first
				 // one is used.
				 if (sps != null && sps.Length > 0)
				 {
					 gacha_icon_var.sprite = sps[0];
					 gacha_icon_var.gameObject.SetActive(true);
				 }
			 });

			gacha_name_var.text = gacha.name;
			//アイコンと名前の表示非表示に関しては、ガチャパネル側で表示してくれるので、
			//パネル下にあるアイコンと名前に関しては表示しない、
			//アサシン以外の時のみ表示するよう
			gacha_name_container.SetActive(!string.IsNullOrEmpty(gacha_name_var.text));

			var action_list = gacha.gachaActionList;
			// Reads the first action's currency, so gachaActionList needs at least one entry. Any
			// currency other than gil shows the lineup button.
			if (action_list[0].acid != (int)EnumDefine.ASSET_CATEGORY.GIL)
			{
				//アサシンガチャの時
				list_btn_var.gameObject.SetActive(true);
			}
			else
			{
				list_btn_var.gameObject.SetActive(false);
			}

			// Subscribers are notified only after the header has been updated.
			if (OnChangePanel != null)
				OnChangePanel(gacha);
		}

		/// <summary>
		/// ビューがデストロイされる時の制御.
		/// </summary>
		protected override void OnDestroy()
		{
			// Sprite loads still pending are cancelled before the base teardown.
			CancelLoadSpriteAll();
			base.OnDestroy();
		}
	}
}
