/*
 * Confirmation popup shown before a gacha action runs. SetUp fills the title, the cost message and
 * the player's current balance from a GachaActionInfo. It picks one of three displays: a
 * non-positive cost, a gil cost or a gem cost. It also rebinds the OK and close buttons to private
 * handlers, which only forward to OnClickOkEvent and OnClickCloseEvent. Subscribers stay until
 * ClearEvent runs, so a popup reused for another action keeps old listeners unless it is cleared.
 */
using SELLEVIK.Chopin;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin {
public class CpGachaConfirmPopup : CpApplicationPopupUIBase {
    #region User-Defined Event
    public event System.Action OnClickOkEvent = null;
    public event System.Action OnClickCloseEvent = null;
    #endregion 
    #region ClearEvent
    /// <summary>
    /// Drops every subscriber of both events; the button bindings made by SetUp are left in place.
    /// </summary>
    public void ClearEvent() {
        OnClickOkEvent = null;
        OnClickCloseEvent = null;
    }
    #endregion 
    #region Function
    public void SetUp(GachaActionInfo gacha_action, long current_money, string title) {
        // set title
        string body = title;
        // The title label shows the action's name, not the title parameter.
        title_var.text = gacha_action.name;
        // A zero or negative cost hides the whole cost frame and uses a fixed text-table message
        // instead of a formatted price.
        if (gacha_action.num <= 0) {
            cost_bg_var.gameObject.SetActive(false);
            body = TextTablePeer.GetText(TextTablePeer.KEY.GACHA_51007);
        }
        else if(gacha_action.acid == (int)EnumDefine.ASSET_CATEGORY.GIL) {
            cost_bg_var.gameObject.SetActive(true);
            gp2912_title_label_var.text = "所持ギル";
            gp2912_crystal_icon_var.gameObject.SetActive(false);
            gp2912_gil_icon_var.gameObject.SetActive(true);
            // The action's num is substituted into the text-table format string, so a cost of 300
            // appears inside the gil message.
            body = string.Format(TextTablePeer.GetText(TextTablePeer.KEY.GACHA_51008), gacha_action.num);
        }
        else if(gacha_action.acid == (int)EnumDefine.ASSET_CATEGORY.GEM) {
            cost_bg_var.gameObject.SetActive(true);
            gp2912_title_label_var.text = "所持ジェム";
            gp2912_crystal_icon_var.gameObject.SetActive(true);
            gp2912_gil_icon_var.gameObject.SetActive(false);
            body = string.Format(TextTablePeer.GetText(TextTablePeer.KEY.GACHA_51009), gacha_action.num);
        }
       
        // The body is written after the branches, so the chosen message wins over the default
        // title.
        body_text_var.text = body;
        // set body
        Debug.Assert(current_crystal_txt_var != null);
        current_crystal_txt_var.text = current_money.ToString();
        // Removing before adding keeps repeated SetUp calls from stacking handlers, so one tap
        // raises each event once.
        btn_ok_var.onClick.RemoveAllListeners();
        btn_close_var.onClick.RemoveAllListeners();
        btn_ok_var.onClick.AddListener(OnClickOk);
        btn_close_var.onClick.AddListener(OnClickClose);
    }

    /// <summary>
    /// Forwards the tap only when someone has subscribed; with no subscriber the tap does nothing.
    /// </summary>
    void OnClickOk() {
               if (OnClickOkEvent !=null)
               {
                   OnClickOkEvent();
               }
    }

    void OnClickClose() {
               if (OnClickCloseEvent !=null)
               {
                   OnClickCloseEvent();
               }               
    }


    /// <summary>
    /// Unbinds both buttons before the base teardown, so no handler refers to this popup after
    /// destruction.
    /// </summary>
    protected override void OnDestroy() {
        btn_ok_var.onClick.RemoveAllListeners();
        btn_close_var.onClick.RemoveAllListeners();
        base.OnDestroy();
    }
    #endregion
    #region Variable Section
    //current_crystal_txt
    [Tooltip("TIPS_STRING")]
    [SerializeField]
    private Text current_crystal_txt_var;

    //title
    [Tooltip("TIPS_STRING")]
    [SerializeField]
    private Text title_var;


    //body
    [Tooltip("TIPS_STRING")]
    [SerializeField]
    private Text body_text_var;



    [Tooltip("TIPS_STRING")]
    [SerializeField]
    private Button btn_close_var;


    //btn_ok
    [Tooltip("TIPS_STRING")]
    [SerializeField]
    private Button btn_ok_var;

    //ジェムアイコン
    [Tooltip("TIPS_STRING")]
    [SerializeField]
    private Image gp2912_crystal_icon_var;

    //所持ジェムのラベル
    [Tooltip("TIPS_STRING")]
    [SerializeField]
    private Text gp2912_title_label_var;

    //ギルアイコン
    [Tooltip("TIPS_STRING")]
    [SerializeField]
    private Image gp2912_gil_icon_var;

    //ガチャ代の枠
    [Tooltip("TIPS_STRING")]
    [SerializeField]
    private RectTransform cost_bg_var;
    #endregion
}
}
