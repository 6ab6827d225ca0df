/*
 * Shows one gacha result as a closed container that animates open to reveal the prize's item icon.
 * The container is a ball for equipment, a book for abilities, or a faith icon. SetUp reads a
 * CpGachaResultInfo to choose sprites, the SSR effect and the new badge, hides the item icon and
 * plays "Begin". OpenItem stores the callbacks and plays "Open", and OnCompleteNewOpenEvent,
 * triggered by the animation, runs them and then reveals the icon. Awake must run before SetUp
 * because it creates item_icon_.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	using SELLEVIK.Chopin.Core;

	/// <summary>
	/// ガチャの結果装備を表示するアイコンの制御.
	/// </summary>
	public class CpGachaResultIcon : CpApplicationUIBase
	{
		[SerializeField] private GameObject new_icon_;
		[SerializeField] private Animator animator_;
		[SerializeField] private Image box_icon_;
		[SerializeField] private Sprite bronz_ball_sprite_;
		[SerializeField] private Sprite silver_ball_sprite_;
		[SerializeField] private Sprite gold_ball_sprite_;
		[SerializeField] private Sprite faith_icon_sprite_;
		[SerializeField] private Sprite book_close_sprite_;
		[SerializeField] private Sprite book_open_sprite_;
		[SerializeField] private Sprite gold_book_close_sprite_;
		[SerializeField] private Sprite gold_book_open_sprite_;
		[SerializeField] private GameObject ss_rare_effect_;
		private CpItemIcon item_icon_;
		private CpGachaResultInfo info_;
		private System.Action complete_callback_;
		private System.Action is_new_callback_;
		/// <summary>
		/// Starts as a no-op so OnCompleteOpen can call it without a null check; Awake replaces it
		/// with the step that reveals the item icon.
		/// </summary>
		private System.Action local_complete_callback_ = () => { };

		/// <summary>
		/// 開いているかどうか.
		/// </summary>
		/// <value><c>true</c> if this instance is open; otherwise, <c>false</c>.</value>
		public bool IsOpen { get; private set; }

		/// <summary>
		/// 初期化.
		/// </summary>
		private void Awake()
		{
			// The effect's sibling index is read first so the duplicated icon can be inserted
			// right after it, which makes Unity UI draw the icon above the effect.
			int rare_effect_sibiling = ss_rare_effect_.GetComponent<RectTransform>().GetSiblingIndex();
			item_icon_ = CpItemIcon.Duplicate();
			item_icon_.RectTransform.SetParent(transform, false);
			item_icon_.RectTransform.SetSiblingIndex(rare_effect_sibiling + 1);
			// Runs last in OnCompleteOpen, so the icon becomes visible only after the caller's
			// completion callback has run; SetUp hides it again for the next result.
			local_complete_callback_ = () => {
				item_icon_.gameObject.SetActive(true);
			};
		}

		/// <summary>
		/// ビュー表示.
		/// </summary>
		public override void Open()
		{
			base.Open();

			gameObject.SetActive(true);
		}

		/// <summary>
		/// アイテムを開く.
		/// </summary>
		/// <param name="callback">Callback.</param>
		public void OpenItem(System.Action callback, System.Action is_new_callback = null)
		{
			// IsOpen turns true when the open animation starts, not when it finishes.
			IsOpen = true;
			is_new_callback_ = is_new_callback;
			complete_callback_ = callback;

			//アニメーションで制御
			animator_.Play("Open");
		}

		/// <summary>
		/// アニメーションイベントによるancy判定用メソッド.
		/// </summary>
		public void OnCompleteNewOpenEvent()
		{
			// The new-item callback is optional and always runs before the completion callbacks.
			if (is_new_callback_ != null)
				is_new_callback_();
			OnCompleteOpen();
		}
		/// <summary>
		/// 開き終わったとき.
		/// </summary>
		private void OnCompleteOpen()
		{
			// An absent completion callback is skipped, but the local reveal still runs.
			if (complete_callback_ != null)
				complete_callback_();
			else
			{ }

			local_complete_callback_();
		}

		/// <summary>
		/// コンテンツを閉じて、非表示にする.
		/// </summary>
		public override void Close()
		{
			// State and visibility are cleared before the base close runs.
			IsOpen = false;
			gameObject.SetActive(false);
			base.Close();
		}

		/// <summary>
		/// 装備アイコンのロングタップ時の制御.
		/// </summary>
		/// <param name="igscene">Igscene.</param>
		/// <param name="info">Info.</param>
		private void OnLongTapEquipmentIcon(IGachaScene igscene, CpGachaResultInfo info)
		{
			// Picks the detail view by result type. Both ability categories show ability detail
			// with the experience from AbilityInfo. FAITH shows faith detail, FAITH_LIMITBREAK
			// shows material detail built from the id and count, and every other type goes to
			// equipment detail.
			if (info.ItemType == EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY
				|| info.ItemType == EnumDefine.ASSET_CATEGORY.PASSIVE_ABILITY)
			{
				igscene.Base.ShowAbilityDetail(info.ItemId, info.ItemType, CpAbilityDetailSceneFsm.ViewType.Sample, info.AbilityInfo.Exp, null);
			}
			else if (info.ItemType == EnumDefine.ASSET_CATEGORY.FAITH)
			{
				igscene.Base.ShowFaithDetail(info.FaithInfo, ()=> { }, null, false, false, false);
			}
			else if (info.ItemType == EnumDefine.ASSET_CATEGORY.FAITH_LIMITBREAK)
			{
				igscene.Base.ShowMaterialDetail(new ItemStatusInfo(info.ItemId, info.ItemInfo.Count, EnumDefine.ASSET_CATEGORY.FAITH_LIMITBREAK), null);
			}
			else
			{
				igscene.Base.ShowEquipmentDetail(info.EquipmentStatusInfo, () => { });
			}
		}

		/// <summary>
		/// ガチャの結果装備からアイコンのセットアップ.
		/// </summary>
		/// <param name="igscene">Igscene.</param>
		/// <param name="info">Gacha result.</param>
		/// <param name="ginf">Gacha info.</param>
		public void SetUp(IGachaScene igscene, CpGachaResultInfo info, GachaInfo ginf)
		{
			// Resets IsOpen so a reused icon starts out closed.
			IsOpen = false;
			//オープン直後にダブルタップがはいってしまうので新しいアイコンのでは設定を取らない.
			item_icon_.SetButtonAction(CpItemIcon.BUTTON_ACTION_TYPE.LONG_PRESS, (object o) =>
			{
				OnLongTapEquipmentIcon(igscene, info);
			});

			info_ = info;
			item_icon_.ResetItemImage();
			// Stays hidden until the open animation completes and local_complete_callback_ reveals
			// it.
			item_icon_.gameObject.SetActive(false);
			// Shows the effect for SSR or higher. Faith and item results carry rarity 0, so for
			// them it stays off.
			if (info.Rarity >= EnumDefine.RARITY.SSR)
			{
				ss_rare_effect_.SetActive(true);
			}
			else
			{
				ss_rare_effect_.SetActive(false);
			}

			box_icon_.overrideSprite = null;
			if (info.ItemType == EnumDefine.ASSET_CATEGORY.COMMAND_ABILITY
				|| info.ItemType == EnumDefine.ASSET_CATEGORY.PASSIVE_ABILITY)
			{
				// Books use overrideSprite while balls and faith use sprite; the override is cleared
				// above, so a reused icon does not keep a book.
				box_icon_.overrideSprite = book_close_sprite_;
				// SS or higher replaces the plain book with the gold book.
				if (info.Rarity >= EnumDefine.RARITY.SS)
				{
					box_icon_.overrideSprite = gold_book_close_sprite_;
				}
				box_icon_.gameObject.SetActive(true);
				item_icon_.SetItemImage(info.ItemType, info.ItemId);
				item_icon_.SetFreeText(info.ItemName, EnumDefine.ASSET_CATEGORY.INVALID, true);
			}
			else if (info.ItemType == EnumDefine.ASSET_CATEGORY.EQUIP)
			{
				// BallType comes from the raw rarity: for example 3 gives bronze, 4 silver, 5
				// gold.
				if (info_.BallType == CpGachaResultInfo.EFFECT_BALL_TYPE.BRONZE)
				{
					box_icon_.sprite = bronz_ball_sprite_;
				}
				else if (info_.BallType == CpGachaResultInfo.EFFECT_BALL_TYPE.SILVER)
				{
					box_icon_.sprite = silver_ball_sprite_;
				}
				else if (info_.BallType == CpGachaResultInfo.EFFECT_BALL_TYPE.GOLD)
				{
					box_icon_.sprite = gold_ball_sprite_;
				}
				box_icon_.gameObject.SetActive(true);
				// A fresh status info is built from the id and element to supply the element and
				// thumbnail path.
				var equip = new CpEquipmentStatusInfo(info.ItemId, info.EquipmentStatusInfo.Element);
				item_icon_.SetElement(equip.Element);
				//絶対装備にしているのでAssetCategoryは必要ない.
				item_icon_.SetItemImage(info.ItemType, equip.ThumbnailPath);
			}
			else if (info.ItemType == EnumDefine.ASSET_CATEGORY.FAITH || info.ItemType == EnumDefine.ASSET_CATEGORY.FAITH_LIMITBREAK)
			{
				box_icon_.sprite = faith_icon_sprite_;
				box_icon_.gameObject.SetActive(true);
				item_icon_.SetElement(EnumDefine.Element.INVALID);
				int id = 0;
				// A faith result uses its FaithInfo id; a limit-break result uses the item id.
				if (info.ItemType == EnumDefine.ASSET_CATEGORY.FAITH)
				{
					id = info.FaithInfo.FaithId;
				}
				else
				{
					id = info.ItemId;
				}
				item_icon_.SetItemImage(info.ItemType, id);
			}

			// "Begin" plays only after every sprite is set, and the new badge follows IsNew.
			animator_.Play("Begin");
			new_icon_.SetActive(info.IsNew);
		}

		/// <summary>
		/// Drops the references held by the icon before the base teardown.
		/// </summary>
		protected override void OnDestroy()
		{
			new_icon_ = null;
			animator_ = null;
			box_icon_ = null;
			bronz_ball_sprite_ = null;
			silver_ball_sprite_ = null;
			gold_ball_sprite_ = null;
			faith_icon_sprite_ = null;
			item_icon_ = null;
			info_ = null;
			complete_callback_ = null;
			is_new_callback_ = null;
			base.OnDestroy();
		}
	}
}
