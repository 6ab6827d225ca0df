/*
 * Enemy name plate for event battles, built on CpBattleEnemyName, with a replaceable boss icon and
 * an optional multi-segment HP bar. The segments are used only when no single hp_gauge_image is
 * assigned. SetUp always configures one segment. SetHp(long, long) splits max HP evenly so that
 * each segment fills through its own slice.
 */
using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
    public class CpBattleEventEnemyName : CpBattleEnemyName
	{
		// ボスアイコン
		[Tooltip("ボスアイコン")]
		[SerializeField] private Image	bus_boss_icon_ = null;
		// ボスアイコンのデフォルトスプライトの予備
		private Sprite bus_boss_icon_default_ = null;

		// Sprite をセット.
		public Sprite BossIcon
		{
			// The first assignment stores the icon's original sprite. Assigning null restores it.
			set
			{
				if( bus_boss_icon_ != null ){
					if( bus_boss_icon_default_ == null ){
						bus_boss_icon_default_ = bus_boss_icon_.sprite;
					}
					bus_boss_icon_.sprite = ( value == null ) ? bus_boss_icon_default_ : value;
				}
			}
		}

		[Tooltip("多重HPゲージ用Imageオブジェクトを指定")]
		[SerializeField]
		protected Image[] multiple_hp_gauge_image_ = null;
		/// <summary>
		/// The number of active segments; 0 means no segment images exist and scaling is skipped.
		/// </summary>
		protected int multiple_hp_gauge_num_ = 1;

		void Awake()
		{
			// ボスアイコンのデフォルトスプライトの予備
			if( bus_boss_icon_default_ == null ){
				// Stores the default before any setter can overwrite the sprite.
				bus_boss_icon_default_ = bus_boss_icon_.sprite;
			}
		}
		void OnDisable()
		{
			// Restores the default icon so a reused plate starts clean.
			BossIcon = null;
		}

		public override void SetUp(string character_name, long user_id, Camera camera_3d, GameObject character_go)
		{
			base.SetUp(character_name, user_id, camera_3d, character_go);
			SetupMultipleHpGauge(1);
		}

		private void SetupMultipleHpGauge(int multiple_hp_gauge_num)
		{
			// With a single gauge present, segment images are left untouched.
			if(hp_gauge_image != null)
				return;

			if(multiple_hp_gauge_image_.Length == 0)
			{
				multiple_hp_gauge_num_ = 0;
				return;
			}
			// Requests outside the range of available images are clamped, e.g. 5 with 3 images
			// becomes 3.
			multiple_hp_gauge_num_ = Mathf.Clamp(multiple_hp_gauge_num, 1, multiple_hp_gauge_image_.Length);

			for(int i = 0; i < multiple_hp_gauge_image_.Length; ++i)
			{
				multiple_hp_gauge_image_[i].gameObject.SetActive(i < multiple_hp_gauge_num);
			}
		}

		private void SetMultipleHpGaugeScale(long current_hp, long max_hp)
		{
			if(multiple_hp_gauge_num_ == 0)
				return;

			// Example: max 3000 with 3 segments gives a slice of 1000. At HP 1500, the segments
			// scale to 1.0, 0.5 and 0.0 after clamping. Integer division drops any remainder of
			// max.
			long hp_sep = max_hp / multiple_hp_gauge_num_;
			RectTransform rect = null;
			Vector3 scale;
			long hp = current_hp;

			for(int i = 0; i < multiple_hp_gauge_num_; ++i)
			{
				rect = multiple_hp_gauge_image_[i].GetComponent<RectTransform>();
				scale = rect.localScale;
				scale.x = (float)(hp - hp_sep * i) / (float)hp_sep;
				scale.x = Mathf.Clamp(scale.x, 0.0f, 1.0f);
				rect.localScale = scale;
			}
		}

		public override void SetHp(long current_hp, long max_hp)
		{
			base.SetHp(current_hp, max_hp);

			if(hp_gauge_image != null)
				return;

			// Scales from current_hp_ and max_hp_ as they stand after base.SetHp.
			SetMultipleHpGaugeScale(current_hp_, max_hp_);
		}

		public override void SetHp(float rate)
		{
			base.SetHp(rate);

			if(hp_gauge_image != null)
				return;

			RectTransform rect = null;
			Vector3 scale;
			// A plain rate applies the same scale to every segment.
			foreach(Image image in multiple_hp_gauge_image_)
			{
				if(image != null)
				{
					rect = image.GetComponent<RectTransform>();
					scale = rect.localScale;
					scale.x = rate;
					rect.localScale = scale;
				}
			}
		}
	}
}
