/*
 * One row of the gem bonus popup. SetUp writes the bonus name, the threshold text and the icon,
 * then calls SetGem. SetGem marks the row active when the given gem count reaches the bonus's
 * GemCount, showing the on marker and a white title, or else the off marker and a gray title.
 */
using UnityEngine;
using UnityEngine.UI;


namespace SELLEVIK.Chopin
{
	/// <summary>
	/// しあわせ効果説明ポップアップのセル
	/// </summary>
	public class CpHappyPowerPopupCell : CpApplicationUIBase
	{
		/// <summary>
		/// 全体
		/// </summary>
		[SerializeField, Tooltip("TIPS_STRING")]
		private RectTransform base_cell_var;
		
		[SerializeField, Tooltip("TIPS_STRING")]
		private Image sprite_icon_var;
		
		[SerializeField, Tooltip("TIPS_STRING")]
		private Text bonus_title_var;
		
		[SerializeField, Tooltip("TIPS_STRING")]
		private RectTransform on_var;
		
		[SerializeField, Tooltip("TIPS_STRING")]
		private RectTransform off_var;
		
		[SerializeField, Tooltip("TIPS_STRING")]
		private Text detail_var;
		
		/// <summary>
		/// Kept so SetGem can be called again with a new count; SetUp must have run first.
		/// </summary>
		GemBonusTable.GemBonusData data_;
			
		/// <summary>
		/// ベース部
		/// </summary>
		public bool SetUp( GemBonusTable.GemBonusData data, int gem = 0 )
		{
			data_ = data;
			this.bonus_title_var.text = data.BonusName;
			this.detail_var.text = "×" + data.GemCount + "個所持で効果発動";
			this.sprite_icon_var.sprite = GetSpriteManager().GetSprite( data.SpriteName );
			return SetGem(gem);
		}

		public bool SetGem( int gem )
		{
			// The check is inclusive: with a threshold of 10, 10 gems activate the row and 9 do
			// not. The return value reports whether the row is active.
			if ( data_.GemCount <= gem )
			{
				on_var.gameObject.SetActive(true);
				off_var.gameObject.SetActive(false);
				this.bonus_title_var.color = Color.white;
				return true;
			}
			
			on_var.gameObject.SetActive(false);
			off_var.gameObject.SetActive(true);
			this.bonus_title_var.color = Color.gray;
			return false;
		}
		
		private void OnDestroy()
		{
		}

		public override void Open()
		{
			base.Open();
		}

		public override void Close()
		{
			base.Close();
		}
	}
}
