/*
 * Fills one ability's UI panel from an ability record and its status record. Setup writes the
 * name, level and detail texts, then requests the thumbnail sprite through LoadSprite, whose
 * callback assigns it. The status passed in is kept and exposed through AbilityStatusData. Only
 * the name label is used without a null check; the other UI references are optional.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    public class CpAbilityParts : CpApplicationUIBase
    {
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        /// <summary>
        /// Both records are needed; the ability supplies the name, id and thumbnail path, and the
        /// status supplies the level, description and status id.
        /// </summary>
        public virtual void Setup(AbilityTable.AbilityData ability, AbilityStatusTable.AbilityStatusData status)
        {
            // On missing input, ab_status_ is not updated, so AbilityStatusData still returns the
            // status from an earlier call, and the detail text and thumbnail keep their old
            // content.
            if (ability == null ||
                status == null)
            {
                ability_name_text_.text = "Unknown ";
                if (ability_level_text_ != null)
                {
                    ability_level_text_.text = "???";
                }
                return;
            }

            ab_status_ = status;

            // A hidden status shows the fixed hidden level text and skips the max-level check
            // below.
            if (status.AbilityStatusId == AbilityTablePeer.HiddenAbilityStatusId)
            {
                ability_name_text_.text = ability.Name;
                if (ability_level_text_ != null)
                {
                    ability_level_text_.text = AbilityTablePeer.HiddenAbilityLevel;
                }

                if (ability_detail_text_ != null)
                {
                    ability_detail_text_.text = status.Description;
                }
            }
            else
            {
                ability_name_text_.text = ability.Name;

                if (ability_level_text_ != null)
                {
                    ability_level_text_.text = status.Level.ToString();
                }

                // The numeric level is overwritten once it reaches the table maximum: if
                // GetMaxLevel returns 5 and status.Level is 5, the label reads CpDefine.MaxString
                // instead of "5". The hidden ability id never gets this.
                var max_ability_level = CpAbilityTableAccessor.GetMaxLevel(ability.AbilityId);
                if ((ability.AbilityId != AbilityTablePeer.HiddenAbilityId) &&
                    (max_ability_level == status.Level))
                {
                    if (ability_level_text_ != null)
                    {
                        ability_level_text_.text = CpDefine.MaxString;
                    }
                }

                if (ability_detail_text_ != null)
                {
                    ability_detail_text_.text = status.Description;
                }
            }

            // 画像
            if (ability_thumb_ != null)
            {
                string ability_thumb = string.Empty;
                ability_thumb = ability.ThumbPass;
                // The callback uses the first loaded sprite, or clears the image when nothing was
                // loaded.
                LoadSprite(ability_thumb, (sps) =>
                {
                    if (sps != null && sps.Length > 0)
                    {
                        ability_thumb_.sprite = sps[0];
                    }
                    else
                    {
                        ability_thumb_.sprite = null;
                    }
                });
            }
        }

        [SerializeField, Header("アビリティ名")]
        public Text ability_name_text_;

        [SerializeField, Header("アビリティレベル")]
        public Text ability_level_text_;

        [SerializeField, Header("アビリティサムネイル")]
        public Image ability_thumb_;

        [SerializeField, Header("アビリティ詳細")]
        public Text ability_detail_text_;

        [SerializeField, Header("アビリティ種別アイコン1")]
        public Image ability_icon_1;

        [SerializeField, Header("アビリティ種別アイコン2")]
        public Image ability_icon_2;

        [SerializeField, Header("アビリティ種別アイコン3")]
        public Image ability_icon_3;

        /// <summary>
        /// Returns the status from the last Setup call that received both records, or null before
        /// any such call.
        /// </summary>
        public AbilityStatusTable.AbilityStatusData AbilityStatusData
        {
            get { return ab_status_; }
        }


        private AbilityStatusTable.AbilityStatusData ab_status_ = null;
    }
}
