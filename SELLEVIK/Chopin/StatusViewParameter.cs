/*
 * Shows a character's nine stats, each as a value text, a passive bonus text and a pair of up and
 * down arrows, all held in the private Components object that Awake binds from this transform.
 * Every public setup method first calls Reset, then turns its double statuses into rounded
 * CharacterStatus values, writes them into the texts and, in the before-and-after forms, compares
 * the two states stat by stat through the inherited SetValueUpDown. The view must be awake before
 * any setup call, because the fields in ui_ are still null until Bind runs.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    using UI = UnityEngine.UI;

    /// <summary>キャラのステータスビュー</summary>
    public class StatusViewParameter : StatusViewPanel
    {
        //==============================================================================
        // メンバ
        //==============================================================================
        /// <summary>componentをまとめたクラス</summary>
        private class Components : ITransformToClassBinder
        {
            // 現在のstatus
            public UI.Text param_hp;
            /// <summary>
            /// Holds the rounded passive bonus for hp; only SetupPassiveStatusView writes it and
            /// only ResetPassiveStatusView clears it.
            /// </summary>
            public UI.Text passive_hp;
            /// <summary>
            /// The hp arrows are hidden by ResetStatusView and shown only by the comparison, so the
            /// single-status Setup never lights them.
            /// </summary>
            public Transform hp_down_var;
            public Transform hp_up_var;
            /// <summary>
            /// Each stat repeats the same four fields: value text, passive text, down arrow and up
            /// arrow.
            /// </summary>
            public UI.Text param_agi;
            public UI.Text passive_agi;
            public Transform agi_down_var;
            public Transform agi_up_var;
            public UI.Text param_hit;
            public UI.Text passive_hit;
            public Transform hit_down_var;
            public Transform hit_up_var;
            public UI.Text param_str;
            public UI.Text passive_str;
            public Transform str_down_var;
            public Transform str_up_var;
            public UI.Text param_vit;
            public UI.Text passive_vit;
            public Transform vit_down_var;
            public Transform vit_up_var;
            public UI.Text param_dodge;
            public UI.Text passive_dodge;
            public Transform dodge_down_var;
            public Transform dodge_up_var;
            public UI.Text param_int;
            public UI.Text passive_int;
            public Transform int_down_var;
            public Transform int_up_var;
            public UI.Text param_mnd;
            public UI.Text passive_mnd;
            public Transform mnd_down_var;
            public Transform mnd_up_var;
            public UI.Text param_cri;
            public UI.Text passive_cri;
            public Transform cri_down_var;
            /// <summary>
            /// Cri is the last of the nine stats; every reset, setup and comparison method walks
            /// the same nine in the same order.
            /// </summary>
            public Transform cri_up_var;

            // パッシブ表記
            public UI.Text passive_notice_text;
        }
        /// <summary>componentをまとめたクラス</summary>
        private readonly Components ui_ = new Components();

        //==============================================================================
        // unit MonoBehaviour methods
        //==============================================================================
        /// <summary>使用時にUIをセットし、初期化する</summary>
        void Awake()
        {
            // Binding must come before Reset, because Reset touches every bound field.
            ui_.Bind(transform);
            // Resetting here means a freshly created view shows unset strings and no arrows until
            // a setup method writes values.
            Reset();
        }

        /// <summary>現在のステータスをセットする</summary>
        public void Setup(CharacterStatusDouble status, CharacterStatusDouble passive_status)
        {
            // Reset first so arrows and colours from an earlier call are cleared before new values
            // are written.
            Reset();

            // The passive bonus is added before rounding and regulation, so the shown total may
            // differ from the rounded base plus the rounded bonus.
            CharacterStatus param = status.Add(passive_status).ToInt().Regulation();    // ステリスト上の倍率補正を掛ける、かつ丸め込む
            // The passive text gets only the rounded bonus, without Regulation, while the main
            // text gets the regulated total.
            CharacterStatus passive = passive_status.ToInt();   // 丸め込む

            // Only texts are written here; colours stay at the Default set by Reset because this
            // overload makes no comparison.
            SetupStatusView(param);
            // Writing the passive values also shows the passive notice.
            SetupPassiveStatusView(passive);
        }

        /// <summary>前後のステータスをセットする</summary>
        public void Setup(CharacterStatusDouble status, CharacterStatusDouble passive_status, CharacterStatusDouble after_status, CharacterStatusDouble after_passive_status)
        {
            // Reset clears the arrows and colours of any earlier comparison; otherwise a stat that
            // stopped changing could keep an old arrow.
            Reset();

            // The before state goes through the same Add, ToInt and Regulation chain as the after
            // state, so both sides of the comparison are on the same scale.
            CharacterStatus param = status.Add(passive_status).ToInt().Regulation();    // ステリスト上の倍率補正を掛ける、かつ丸め込む
            CharacterStatus after_param = after_status.Add(after_passive_status).ToInt().Regulation(); // ステリスト上の倍率補正を掛ける、かつ丸め込む
            // Only the after passive bonus is shown; the before passive bonus only feeds into
            // param.
            CharacterStatus after_passive = after_passive_status.ToInt();   // 丸め込む

            // Values shown are the after state; the before state is used only to pick arrows and
            // colours.
            SetupStatusView(after_param);
            // The passive texts and notice reflect the after state only.
            SetupPassiveStatusView(after_passive);
            // Arrows are set after the text, because the comparison also sets the text colour that
            // the reset cleared.
            SetValueUpDown(param, after_param);
        }

        /// <summary> ステータスのみ表示させる</summary>
        public void SetupStatusOnly(CharacterStatusDouble status, CharacterStatusDouble after_status)
        {
            // Reset also hides the passive notice, and nothing in this method shows it again.
            Reset();

            // Without a passive part the passive texts and notice stay in their reset state.
            CharacterStatus param = status.ToInt().Regulation();    // ステリスト上の倍率補正を掛ける、かつ丸め込む
            // No passive bonus is added on either side, so the arrows compare base stats only.
            CharacterStatus after_param = after_status.ToInt().Regulation(); // ステリスト上の倍率補正を掛ける、かつ丸め込む

            // The passive texts keep their unset strings because SetupPassiveStatusView is not
            // called.
            SetupStatusView(after_param);
            // Arrows and colours follow the base change alone, for example before Vit 40 and after
            // Vit 40 leaves both vit arrows hidden and the default colour.
            SetValueUpDown(param, after_param);
        }

        /// <summary>リセット</summary>
        public void Reset()
        {
            // The two resets touch separate fields, so their order does not matter.
            ResetStatusView();
            // This is what hides the passive notice again after a setup that showed it.
            ResetPassiveStatusView();
        }

        /// <summary>表示に必要なステータスデータを取得してセットする</summary>
        private void SetupStatusView(CharacterStatus status)
        {
            // Values are written with plain ToString, so no sign or separator is added.
            ui_.param_hp.text = status.Hp.ToString();
            ui_.param_agi.text = status.Agi.ToString();
            ui_.param_hit.text = status.Hit.ToString();
            ui_.param_str.text = status.Str.ToString();
            ui_.param_vit.text = status.Vit.ToString();
            ui_.param_dodge.text = status.Dodge.ToString();
            ui_.param_int.text = status.Int.ToString();
            ui_.param_mnd.text = status.Mnd.ToString();
            ui_.param_cri.text = status.Cri.ToString();
        }

        /// <summary>StatusViewの初期化</summary>
        private void ResetStatusView()
        {
            // Every stat is returned to the unset string, the default colour and no arrows, so a
            // partly filled view never shows leftovers.
            ui_.param_hp.NotSettingString();
            // Restoring the default colour here matters for the single-status Setup, which never
            // recolours, so an up or down colour from an earlier comparison would otherwise stay.
            ui_.param_hp.SetColor(EnumDefine.TEXT_COLOR_TYPE.Default);
            // Both arrows start hidden so the comparison can turn on at most one of them.
            ui_.hp_down_var.gameObject.SetActive(false);
            ui_.hp_up_var.gameObject.SetActive(false);
            ui_.param_agi.NotSettingString();
            ui_.param_agi.SetColor(EnumDefine.TEXT_COLOR_TYPE.Default);
            ui_.agi_down_var.gameObject.SetActive(false);
            ui_.agi_up_var.gameObject.SetActive(false);
            ui_.param_hit.NotSettingString();
            ui_.param_hit.SetColor(EnumDefine.TEXT_COLOR_TYPE.Default);
            ui_.hit_down_var.gameObject.SetActive(false);
            ui_.hit_up_var.gameObject.SetActive(false);
            ui_.param_str.NotSettingString();
            ui_.param_str.SetColor(EnumDefine.TEXT_COLOR_TYPE.Default);
            ui_.str_down_var.gameObject.SetActive(false);
            ui_.str_up_var.gameObject.SetActive(false);
            ui_.param_vit.NotSettingString();
            ui_.param_vit.SetColor(EnumDefine.TEXT_COLOR_TYPE.Default);
            ui_.vit_down_var.gameObject.SetActive(false);
            ui_.vit_up_var.gameObject.SetActive(false);
            ui_.param_dodge.NotSettingString();
            ui_.param_dodge.SetColor(EnumDefine.TEXT_COLOR_TYPE.Default);
            ui_.dodge_down_var.gameObject.SetActive(false);
            ui_.dodge_up_var.gameObject.SetActive(false);
            ui_.param_int.NotSettingString();
            ui_.param_int.SetColor(EnumDefine.TEXT_COLOR_TYPE.Default);
            ui_.int_down_var.gameObject.SetActive(false);
            ui_.int_up_var.gameObject.SetActive(false);
            ui_.param_mnd.NotSettingString();
            ui_.param_mnd.SetColor(EnumDefine.TEXT_COLOR_TYPE.Default);
            ui_.mnd_down_var.gameObject.SetActive(false);
            ui_.mnd_up_var.gameObject.SetActive(false);
            ui_.param_cri.NotSettingString();
            ui_.param_cri.SetColor(EnumDefine.TEXT_COLOR_TYPE.Default);
            ui_.cri_down_var.gameObject.SetActive(false);
            ui_.cri_up_var.gameObject.SetActive(false);
        }

        /// <summary>表示に必要なステータスデータを取得してセットする</summary>
        private void SetupPassiveStatusView(CharacterStatus passive_status)
        {
            // Passive values are written even when zero, so a zero bonus shows as 0 rather than
            // the unset string.
            ui_.passive_hp.text = passive_status.Hp.ToString();
            ui_.passive_agi.text = passive_status.Agi.ToString();
            ui_.passive_hit.text = passive_status.Hit.ToString();
            ui_.passive_str.text = passive_status.Str.ToString();
            ui_.passive_vit.text = passive_status.Vit.ToString();
            ui_.passive_dodge.text = passive_status.Dodge.ToString();
            ui_.passive_int.text = passive_status.Int.ToString();
            ui_.passive_mnd.text = passive_status.Mnd.ToString();
            ui_.passive_cri.text = passive_status.Cri.ToString();
            // The passive notice shows only when passive values are written and is hidden again by
            // ResetPassiveStatusView.
            ui_.passive_notice_text.gameObject.SetActive(true);
        }

        /// <summary>Passiveをリセット</summary>
        private void ResetPassiveStatusView()
        {
            // Passive texts get no colour reset because no method here colours them.
            ui_.passive_hp.NotSettingString();
            ui_.passive_agi.NotSettingString();
            ui_.passive_hit.NotSettingString();
            ui_.passive_str.NotSettingString();
            ui_.passive_vit.NotSettingString();
            ui_.passive_dodge.NotSettingString();
            ui_.passive_int.NotSettingString();
            ui_.passive_mnd.NotSettingString();
            ui_.passive_cri.NotSettingString();
            // Hidden together with the passive texts, so the notice shows only while passive
            // values are on screen.
            ui_.passive_notice_text.gameObject.SetActive(false);
        }

        /// <summary>現在のステータスと次のステータスを比較して、ステータス値の編集を分ける</summary>
        private void SetValueUpDown(CharacterStatus before_status, CharacterStatus after_status)
        {
            // Each call pairs a stat's text with its own up and down arrows; a mismatched pair
            // would light the wrong row.
            SetValueUpDown(ui_.param_hp, before_status.Hp, after_status.Hp, ui_.hp_up_var, ui_.hp_down_var);
            // Worked case: before Agi 30 and after Agi 25 makes 25 less than 30, so the agi down
            // arrow shows, the up arrow hides and the text gets Value_Down.
            SetValueUpDown(ui_.param_agi, before_status.Agi, after_status.Agi, ui_.agi_up_var, ui_.agi_down_var);
            SetValueUpDown(ui_.param_hit, before_status.Hit, after_status.Hit, ui_.hit_up_var, ui_.hit_down_var);
            SetValueUpDown(ui_.param_str, before_status.Str, after_status.Str, ui_.str_up_var, ui_.str_down_var);
            SetValueUpDown(ui_.param_vit, before_status.Vit, after_status.Vit, ui_.vit_up_var, ui_.vit_down_var);
            SetValueUpDown(ui_.param_dodge, before_status.Dodge, after_status.Dodge, ui_.dodge_up_var, ui_.dodge_down_var);
            SetValueUpDown(ui_.param_int, before_status.Int, after_status.Int, ui_.int_up_var, ui_.int_down_var);
            SetValueUpDown(ui_.param_mnd, before_status.Mnd, after_status.Mnd, ui_.mnd_up_var, ui_.mnd_down_var);
            // Equal before and after values, such as Cri 12 and 12, hide both arrows and return
            // the text to Default.
            SetValueUpDown(ui_.param_cri, before_status.Cri, after_status.Cri, ui_.cri_up_var, ui_.cri_down_var);
        }
    }
}
