/*
 * Shows a character's total power as up to six digit images and plays the panel's open and close
 * animations. The owning scene first assigns the blank sprite and the digit sprites through the
 * two properties, then calls SetTotalPower. Digits are written from the ones place leftward, and
 * slots the number does not reach keep the blank sprite, so 1234 shows as two blanks followed by
 * 1, 2, 3, 4.
 */
using SELLEVIK.Chopin.Graphic;
using UI = UnityEngine.UI;
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
	public class CpCharacterTopBinder : CpStatusPanelBinderBase
	{
		/// <summary>
		/// Sprite left in every digit slot the number does not reach.
		/// </summary>
		protected UnityEngine.Sprite sprite_null_;
		/// <summary>
		/// Indexed directly by digit value, so entries 0 through 9 must exist in digit order.
		/// </summary>
		protected List<UnityEngine.Sprite> sprite_list_numeric_large_;

		[UnityEngine.SerializeField] 	protected UnityEngine.Animator animator_;

		/// <summary>
		/// image_value0_ is the leftmost slot (hundred-thousands) and image_value5_ the ones slot.
		/// </summary>
		[CpPrefabVariable("chara_5000_total_no01_var")]
    [UnityEngine.Tooltip("TIPS STRING")]
    [UnityEngine.SerializeField] private UI.Image image_value0_;
		[CpPrefabVariable("chara_5000_total_no02_var")]
    [UnityEngine.Tooltip("TIPS STRING")]
    [UnityEngine.SerializeField] private UI.Image image_value1_;
		[CpPrefabVariable("chara_5000_total_no03_var")]
    [UnityEngine.Tooltip("TIPS STRING")]
    [UnityEngine.SerializeField] private UI.Image image_value2_;
		[CpPrefabVariable("chara_5000_total_no04_var")]
    [UnityEngine.Tooltip("TIPS STRING")]
    [UnityEngine.SerializeField] private UI.Image image_value3_;
		[CpPrefabVariable("chara_5000_total_no05_var")]
    [UnityEngine.Tooltip("TIPS STRING")]
    [UnityEngine.SerializeField] private UI.Image image_value4_;
		[CpPrefabVariable("chara_5000_total_no06_var")]
    [UnityEngine.Tooltip("TIPS STRING")]
    [UnityEngine.SerializeField] private UI.Image image_value5_;
		

    /// <summary>
    /// With no Animator assigned the call does nothing.
    /// </summary>
    public void OpenAnimation() {
      if (null != animator_) {
        animator_.Play("Open");
      }
		}
		
    public void CloseAnimation() {
      if (null != animator_) {
        animator_.Play("Close");
      }
    }


    public void SetTotalPower(int total_power)
    {
			if(null == sprite_list_numeric_large_){
				//ここはまだアセットロードが確定してないところなのでループしちゃう事が多くなるので
				//何もせず抜ける処理を入れます。
				return;
			}
			// Every slot is blanked first so a shorter number does not keep digits from an
			// earlier, longer one: 98765 followed by 42 leaves three blanks, then 0, 4, 2.
			image_value0_.sprite = sprite_null_;
			image_value1_.sprite = sprite_null_;
			image_value2_.sprite = sprite_null_;
			image_value3_.sprite = sprite_null_;
			image_value4_.sprite = sprite_null_;
			image_value5_.sprite = sprite_null_;
			int digit;

			// Each step takes the lowest digit and then drops it; once the value reaches 0 the
			// remaining slots stay blank. For 0 the ones slot still gets the zero sprite before
			// the return.
			digit = total_power % 10;
			image_value5_.sprite = sprite_list_numeric_large_[digit];
			total_power /= 10;
			if(total_power<=0)return;
			digit = total_power % 10;
			image_value4_.sprite = sprite_list_numeric_large_[digit];
			total_power /= 10;
			if(total_power<=0)return;
			digit = total_power % 10;
			image_value3_.sprite = sprite_list_numeric_large_[digit];
			total_power /= 10;
			if(total_power<=0)return;
			digit = total_power % 10;
			image_value2_.sprite = sprite_list_numeric_large_[digit];
			total_power /= 10;
			if(total_power<=0)return;
			digit = total_power % 10;
			image_value1_.sprite = sprite_list_numeric_large_[digit];
			total_power /= 10;
			if(total_power<=0)return;
			digit = total_power % 10;
			image_value0_.sprite = sprite_list_numeric_large_[digit];
			total_power /= 10;
			if(total_power<=0)return;
			return;
    }


		public UnityEngine.Sprite SpriteNull{
			get{ return sprite_null_; } set{sprite_null_=value;}
		}
		public List<UnityEngine.Sprite> SpriteListNumericLarge{
			get{ return sprite_list_numeric_large_; } set{sprite_list_numeric_large_=value;}
		}
    
	}
}
