/*
 * Fills one ability slot in the UI. On Awake it searches the whole child hierarchy once, matching
 * exact GameObject names to find the number image, the TP text, the name text and the item icon.
 * SetParamater then fills those parts from an AbilityInfo, or clears and hides them when it gets
 * null. SetNumberImage only swaps the slot's number sprite. These fields stay null until Awake has
 * run, so no other method should be called before it.
 */
using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin.Core;
using Debug = SELLEVIK.Chopin.Core.CpDebug;
using static SELLEVIK.Chopin.EnumDefine;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// アビリティボタンのクラス
    /// </summary>
    public class AbilityButton : MonoBehaviour
    {
        private Image text_number_ = null;
        private Text text_tp_number_ = null;
        private Text text_name_ = null;
        private CpItemIcon item_icon_ = null;

        /// <summary>
        /// Walks depth-first through every descendant, not only the direct children. If two
        /// descendants share a matched name, the one visited last wins. Names that match no case
        /// are ignored.
        /// </summary>
        private void Traverse( Transform t )
        {
            string name;
            
            foreach( Transform child in t )
            {
                name = child.name;

                switch( name )
                {
                    case "bc_typeB1_1_num_var":
                        text_number_ = child.GetComponent<Image>();
                        break;
                    case "bc_typeB1_1_tp_tx_var":
                        text_tp_number_ = child.GetComponent<Text>();
                        break;
                    case "bc_typeB1_1_name_tx_var":
                        text_name_ = child.GetComponent<Text>();
                        break;
                    case "ItemIcon":
                        item_icon_ = child.GetComponent<CpItemIcon>();
                        break;
                }

                Traverse( child );
            }
        }
        
        void Awake()
        {
            // text_number_ stands in for "lookup already done". The search runs only when that
            // image has not been found yet.
            if( text_number_ == null )
            {
                Traverse( transform );
            }
        }

        /// <summary>
        /// Non-null info shows the icon, the name and the TP cost. The cast drops any fraction, so
        /// a TP of 12.7 would display as "12". Null clears the icon image and hides the containers
        /// of both texts.
        /// </summary>
        public void SetParamater( AbilityInfo ability_info, int number, bool is_lock )
        {
            if ( ability_info != null )
            {
                item_icon_.SetItemImage( ability_info.AssetCategory, ability_info.AbilityId );

                // The parent containers are switched on here because the null branch switches them
                // off. Without this, a slot that was once empty would stay hidden.
                text_tp_number_.transform.parent.gameObject.SetActive(true);
                text_name_.transform.parent.gameObject.SetActive(true);

                SetTextData( text_name_, ability_info.AbilityData.Name );
                SetTextData( text_tp_number_, ((int)ability_info.Status.UseTp ).ToString() );

                item_icon_.SetActive(true);
                item_icon_.ItemImageActive(true);
            }
            else
            {
                item_icon_.ResetItemImage();

                text_tp_number_.transform.parent.gameObject.SetActive(false);
                text_name_.transform.parent.gameObject.SetActive(false);

                item_icon_.SetActive(false);
                item_icon_.ItemImageActive(false);
            }
        }

        public void SetNumberImage( Sprite sprite )
        {
            text_number_.sprite = sprite;
        }

        /// <summary>
        /// A null target is skipped without error.
        /// </summary>
        void SetTextData( Text target, string body )
        {
            if ( target != null )
            {
                target.text = body;
            }
        }
    }
}
