/*
 * Drives a closet detail panel: it holds serialized references to set name, job, total and
 * equipment thumbnail widgets, and exposes setters that fill them while switching color and
 * alignment between a filled and an empty state. Awake binds five buttons from the hierarchy into
 * a nested Component and routes each click to a public Action callback, read at click time so the
 * owner may assign it whenever. ChangeInteractableButton lets the owner enable or disable four of
 * those buttons.
 */
using UnityEngine;
using UnityEngine.UI;

using System;

using UniRx;

namespace SELLEVIK.Chopin
{
public class CpClosetDetailBinder : CpStatusPanelBinderBase
{
    /// <summary>
    /// Colors chosen by the setters below: the enable color for a filled value, the disable color
    /// for the empty placeholder.
    /// </summary>
    private static readonly Color   enable_text_color_  = new Color(255f / 255f, 255f / 255f, 255f / 255f, 255f / 255f);
    private static readonly Color   disable_text_color_ = new Color(255f / 255f, 255f / 255f, 255f / 255f, 255f / 255f);

    /// <summary>
    /// Click callbacks; a null callback makes its button's click a no-op rather than an error,
    /// because of the Where filters in Awake.
    /// </summary>
    public Action CloseCallback { get; set; }
    public Action ChangeNameCallback { get; set; }
    public Action RegisterCallback { get; set; }
    public Action EquippingCallback { get; set; }
    public Action ResetCallback { get; set; }
    
	/// <summary>
	/// Plain holder whose button fields start out null; Awake relies on Bind to set them before
	/// subscribing.
	/// </summary>
	public class Component : ITransformToClassBinder
	{
		public Button close_btn;
		public Button name_btn;
		public Button register_btn;
        public Button equipping_btn;
        public Button reset_btn;
    }

    private Component           component_ = new Component();

    [CpPrefabVariableAttribute("csd5903_name_btn_txt_var")]
    [Tooltip("TIPS STRING")]
    [SerializeField]
    private Text                text_set_name_;

    [CpPrefabVariableAttribute("csd5903_job1_txt_var")]
    [Tooltip("TIPS STRING")]
    [SerializeField]
    private Text                text_main_job_name_;

    [CpPrefabVariableAttribute("csd5903_job2_txt_var")]
    [Tooltip("TIPS STRING")]
    [SerializeField]
    private Text                text_sub_job_name_;

    [CpPrefabVariableAttribute("csd5903_total_txt_var")]
    [Tooltip("TIPS STRING")]
    [SerializeField]
    private Text                text_total_value_;

    [CpPrefabVariableAttribute("csd5903_job1_icon_var")]
    [Tooltip("TIPS STRING")]
    [SerializeField]
    private Image               image_job_icon_;

    /// <summary>
    /// Five equipment thumbnail slots, set one by one through SetEquipIcon1 to SetEquipIcon5.
    /// </summary>
    [CpPrefabVariableAttribute("csd5903_eq_thumbnail1_var")]
    [Tooltip("TIPS STRING")]
    [SerializeField]
    private Image               image_thumbnail1_;
    [CpPrefabVariableAttribute("csd5903_eq_thumbnail2_var")]
    [Tooltip("TIPS STRING")]
    [SerializeField]
    private Image               image_thumbnail2_;
    [CpPrefabVariableAttribute("csd5903_eq_thumbnail3_var")]
    [Tooltip("TIPS STRING")]
    [SerializeField]
    private Image               image_thumbnail3_;
    [CpPrefabVariableAttribute("csd5903_eq_thumbnail4_var")]
    [Tooltip("TIPS STRING")]
    [SerializeField]
    private Image               image_thumbnail4_;
    [CpPrefabVariableAttribute("csd5903_eq_thumbnail5_var")]
    [Tooltip("TIPS STRING")]
    [SerializeField]
    private Image               image_thumbnail5_;

    /// <summary>
    /// Attribute icons paired by number with the thumbnails above, set through SetAttributeIcon1 to
    /// SetAttributeIcon5.
    /// </summary>
    [CpPrefabVariableAttribute("csd5903_eq_thumbnail1_icon_var")]
    [Tooltip("TIPS STRING")]
    [SerializeField]
    private Image               image_attribute1_;
    [CpPrefabVariableAttribute("csd5903_eq_thumbnail2_icon_var")]
    [Tooltip("TIPS STRING")]
    [SerializeField]
    private Image               image_attribute2_;
    [CpPrefabVariableAttribute("csd5903_eq_thumbnail3_icon_var")]
    [Tooltip("TIPS STRING")]
    [SerializeField]
    private Image               image_attribute3_;
    [CpPrefabVariableAttribute("csd5903_eq_thumbnail4_icon_var")]
    [Tooltip("TIPS STRING")]
    [SerializeField]
    private Image               image_attribute4_;
    [CpPrefabVariableAttribute("csd5903_eq_thumbnail5_icon_var")]
    [Tooltip("TIPS STRING")]
    [SerializeField]
    private Image               image_attribute5_;

    [CpPrefabVariableAttribute("tableview_root")]
    [Tooltip("TIPS STRING")]
    [SerializeField]
    private RectTransform       tableview_root_;
	public RectTransform        TransformTableViewRoot { get { return tableview_root_; } }

    private void Awake()
    {
        // Must run first: the subscriptions below dereference component_'s button fields, which
        // are null on a freshly constructed Component.
        UnityExtensionMethod.Bind(component_, transform);

        // Each click passes the filter only when the callback is set, so assigning or clearing
        // CloseCallback later takes effect on the next click; AddTo ends the subscription when
        // this game object is destroyed.
        component_.close_btn.onClick.AsObservable().Where(_ => CloseCallback != null).Subscribe(_ =>
        {
            CloseCallback();
        }).AddTo(gameObject);

        component_.name_btn.onClick.AsObservable().Where(_ => ChangeNameCallback != null).Subscribe(_ =>
        {
            ChangeNameCallback();
        }).AddTo(gameObject);

        component_.register_btn.onClick.AsObservable().Where(_ => RegisterCallback != null).Subscribe(_ =>
        {
            RegisterCallback();
        }).AddTo(gameObject);

        component_.equipping_btn.onClick.AsObservable().Where(_ => EquippingCallback != null).Subscribe(_ =>
        {
            EquippingCallback();
        }).AddTo(gameObject);

        component_.reset_btn.onClick.AsObservable().Where(_ => ResetCallback != null).Subscribe(_ =>
        {
            ResetCallback();
        }).AddTo(gameObject);
    }

    /// <summary>
    /// state picks the text color, true for the enable color and false for the disable color; the
    /// name is shown either way.
    /// </summary>
    public void SetContainerName(string name, bool state)
    {
        text_set_name_.text = name;
        if (state) {
            text_set_name_.color = enable_text_color_;
        } else {
            text_set_name_.color = disable_text_color_;
        }
    }

    public void SetMainJobName(string job_name)
    {
        // Null or empty shows the placeholder from NotSettingString in the disable color,
        // centered; a real name is left aligned in the enable color.
        if (string.IsNullOrEmpty(job_name)) {
            text_main_job_name_.NotSettingString();
            text_main_job_name_.color = disable_text_color_;
            text_main_job_name_.alignment = TextAnchor.MiddleCenter;
        } else {
            text_main_job_name_.text = job_name;
            text_main_job_name_.color = enable_text_color_;
            text_main_job_name_.alignment = TextAnchor.MiddleLeft;
        }
    }

    public void SetSubJobName(string job_name)
    {
        // Same rule as the main job text, applied to the sub job text.
        if (string.IsNullOrEmpty(job_name)) {
            text_sub_job_name_.NotSettingString();
            text_sub_job_name_.color = disable_text_color_;
            text_sub_job_name_.alignment = TextAnchor.MiddleCenter;
        } else {
            text_sub_job_name_.text = job_name;
            text_sub_job_name_.color = enable_text_color_;
            text_sub_job_name_.alignment = TextAnchor.MiddleLeft;
        }
    }

    public void SetTotalPower(int power)
    {
        // Zero or negative power counts as unset: 0 or -5 show the centered placeholder, while
        // 1234 shows "1234" right aligned in the enable color.
        if (0 >= power) {
            text_total_value_.NotSettingString();
            text_total_value_.color = disable_text_color_;
            text_total_value_.alignment = TextAnchor.MiddleCenter;
        } else {
            text_total_value_.text = power.ToString();
            text_total_value_.color = enable_text_color_;
            text_total_value_.alignment = TextAnchor.MiddleRight;
        }
    }

    public void SetJobIcon(Sprite spr_job_icon)
    {
        // Assigns the sprite as is; a null sprite leaves the Image with no sprite.
        image_job_icon_.sprite = spr_job_icon;
    }

    public void SetEquipIcon1(Sprite spr)
    {
        image_thumbnail1_.sprite = spr;
    }
    public void SetEquipIcon2(Sprite spr)
    {
        image_thumbnail2_.sprite = spr;
    }
    public void SetEquipIcon3(Sprite spr)
    {
        image_thumbnail3_.sprite = spr;
    }
    public void SetEquipIcon4(Sprite spr)
    {
        image_thumbnail4_.sprite = spr;
    }
    public void SetEquipIcon5(Sprite spr)
    {
        image_thumbnail5_.sprite = spr;
    }

    public void SetAttributeIcon1(Sprite spr)
    {
        image_attribute1_.sprite = spr;
    }
    public void SetAttributeIcon2(Sprite spr)
    {
        image_attribute2_.sprite = spr;
    }
    public void SetAttributeIcon3(Sprite spr)
    {
        image_attribute3_.sprite = spr;
    }
    public void SetAttributeIcon4(Sprite spr)
    {
        image_attribute4_.sprite = spr;
    }
    public void SetAttributeIcon5(Sprite spr)
    {
        image_attribute5_.sprite = spr;
    }

    /// <summary>
    /// Argument order is name, equipping, reset, register, unlike the field order; the close button
    /// is never changed here and keeps its prefab state.
    /// </summary>
    public void ChangeInteractableButton(bool name_btn, bool equipping, bool reset, bool register)
    {
        component_.name_btn.interactable    = name_btn;
        component_.equipping_btn.interactable = equipping;
        component_.reset_btn.interactable = reset;
        component_.register_btn.interactable = register;

        
    }
}
}
