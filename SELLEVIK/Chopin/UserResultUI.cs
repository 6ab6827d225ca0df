/*
 * Displays final record values in Text fields bound from the child hierarchy and forwards result
 * button clicks to a callback. Awake binds the fields, and SetUp later fills them from the server
 * reply and the user info, then rewires the button. BtnCallBack can be set before or after SetUp,
 * because the listener reads the field at click time.
 */
using System;
using SELLEVIK.Chopin.Core;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace SELLEVIK.Chopin
{
    public class UserResultUI : MonoBehaviour
    {
        /// <summary>
        /// Period followed by rank; arguments "M" and "3" give "M 3位".
        /// </summary>
        private static readonly string RankingTextFormat = "{0} {1}位";

        private Action btn_callback_;

        public Action BtnCallBack
        {
            set
            {
                btn_callback_ = value;
            }
        }

        [System.Serializable()]
        class Components : ITransformToClassBinder
        {
            public Text name_txt_var;
            public Text rank_txt_var;
            public Text register_txt_var;
            public Text login_txt_var;
            public Text jobexp_txt_var;
            public Text abilityexp_txt_var;
            public Text ranking_txt_var;
            public Text rankhnm_txt_var;

            public Button result_btn;
        }

        /// <summary>
        /// Bind fills these fields from the transform in Awake, which must run before SetUp uses
        /// them.
        /// </summary>
        private readonly Components components_ = new Components();

        private void Awake()
        {
            components_.Bind(transform);
        }

        public void SetUp(GetUserFinalRecordeResponse response, CpUserInfo user)
        {
            components_.name_txt_var.text = user.UserName.Value;
            components_.rank_txt_var.text = user.UserLv.Value.ToString();
            // Takes the first ten characters of registerDateTime; Substring throws if the string
            // is shorter.
            components_.register_txt_var.text = response.registerDateTime.Substring(0, 10);
            components_.login_txt_var.text = response.totalLoginDays.ToString();
            components_.jobexp_txt_var.text = response.totalJobExp.ToString();
            components_.abilityexp_txt_var.text = response.totalAbilityExp.ToString();
            // A rank of zero or below shows "---"; otherwise the rank is shown with its event
            // period.
            components_.ranking_txt_var.text = response.rankingEventRank <= 0 ? "---" : string.Format(RankingTextFormat, response.rankingEventMont, response.rankingEventRank.ToString());
            components_.rankhnm_txt_var.text = response.unionRankingRank <= 0 ? "---" : string.Format(RankingTextFormat, response.unionRankingYearMont, response.unionRankingRank.ToString());


            // Removing old listeners first means repeated SetUp calls still give one callback per
            // click.
            components_.result_btn.onClick.RemoveAllListeners();
            components_.result_btn.onClick.AddListener(() =>
            {
                if(btn_callback_ != null)
                {
                    btn_callback_();
                }
            }
            );
        }
    }
}
