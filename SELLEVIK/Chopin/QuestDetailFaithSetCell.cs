/*
 * Shows one faith set as a list cell. Create loads the prefab from Resources, parents it under the
 * given object, places it in sibling order and stores the owner and a completion callback. Awake
 * binds the child controls and gathers the three icon images into a list, and Start then fires the
 * callback. Setup relies on that binding and the stored owner: it fills the number and name texts
 * and asks the owner to load a small thumbnail into each icon slot.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace SELLEVIK.Chopin {
/// <summary>
/// 信仰セット表示セル.
/// </summary>
public class QuestDetailFaithSetCell : MonoBehaviour {
    /// <value>The on select event.</value>
    public Subject<FaithSetInfo> OnSelectEvent {
        get;
        private set;
    }

    /// <summary>
    /// 信仰セット情報.
    /// </summary>
    /// <value>信仰セット情報.</value>
    public FaithSetInfo FaithSetInfo {
        get;
        private set;
    }

    /// <summary>
    /// Components.
    /// </summary>
    private class Components : ITransformToClassBinder {
        public Text set_no_text; //!< セットNo.
        public Text name_text; //!< 名称.
        public Image faith_icon_1; //!< 信仰アイコン.
        public Image faith_icon_2; //!< 信仰アイコン.
        public Image faith_icon_3; //!< 信仰アイコン.
        public List<Image> faith_icon_list = new List<Image> (); //!< 信仰アイコンリスト.
    }

    /*
     * フィールド変数.
     */
    static private string kPrefabPath = "UI/Common/QuestDetailFaithSetCell"; //!< プレハブパス.
    private readonly Components ui_ = new Components ();
    private CpApplicationUIBase owner_;
    /// <summary>
    /// Starts as a no-op so Start can invoke it even when the component was not made through
    /// Create.
    /// </summary>
    private System.Action<QuestDetailFaithSetCell> complete_create_callback_ = _ => {}; //<! 生成完了時コールバック.

    /*
     * 関数.
     */
    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake () {
        OnSelectEvent = new Subject<FaithSetInfo> ();

        ui_.Bind (transform);

        // The list order decides placement: faith_info_list[0] goes to faith_icon_1, [1] to
        // faith_icon_2, [2] to faith_icon_3.
        ui_.faith_icon_list = new List<Image> () { ui_.faith_icon_1, ui_.faith_icon_2, ui_.faith_icon_3 };
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    private void Start () {
        complete_create_callback_ (this);
    }

    /// <summary>
    /// 生成.
    /// </summary>
    /// <returns>生成したインスタンス.</returns>
    /// <param name="owner">オーナー.</param>
    /// <param name="parent">親オブジェクト.</param>
    /// <param name="sibling_index">深さ値.</param>
    /// <param name="complete_create_callback">生成完了時コールバック.</param>
    public static QuestDetailFaithSetCell Create (CpApplicationUIBase owner, GameObject parent, int sibling_index = -1, System.Action<QuestDetailFaithSetCell> complete_create_callback = null) {
        var prefab = Resources.Load<GameObject> (kPrefabPath);
        var go = Object.Instantiate (prefab);
        // Passing false keeps the prefab's local layout instead of preserving its world position
        // under the new parent.
        go.transform.SetParent (parent.transform, false);

        var component = go.GetComponent<QuestDetailFaithSetCell> ();
        if (component == null) component = go.AddComponent<QuestDetailFaithSetCell> ();

        // The default of -1 appends the cell as the last child; 0 would place it first among the
        // parent's children.
        if (sibling_index >= 0) {
            component.transform.SetSiblingIndex (sibling_index);
        } else {
            component.transform.SetAsLastSibling ();
        }

        component.owner_ = owner;
        // A null callback becomes a no-op so Start never invokes null.
        component.complete_create_callback_ = complete_create_callback ?? (_ => {});
        return component;
    }

    /// <summary>
    /// Setup the specified faith_set_info and faith_info_list.
    /// </summary>
    /// <param name="faith_set_info">信仰セット情報.</param>
    /// <param name="faith_info_list">信仰情報リスト.</param>
    public void Setup (FaithSetInfo faith_set_info, List<FaithInfo> faith_info_list) {
        // Names the GameObject after the set, e.g. SetNo 3 gives "faith_set_cell_3".
        name = string.Format ("faith_set_cell_{0}", faith_set_info.SetNo);

        FaithSetInfo = faith_set_info;

        ui_.set_no_text.text = FaithSetInfo.SetNo.ToString ();
        ui_.name_text.text = FaithSetInfo.Name;

        // Caps the loop at the three icon slots: five faiths show only the first three, and with
        // one faith, slots 2 and 3 are left unchanged.
        int count = System.Math.Min (faith_info_list.Count, ui_.faith_icon_list.Count);
        for (int i = 0; i < count; ++i) {
            owner_.LoadSprite (faith_info_list[i].FaithData.SmallThumbPath,
                ui_.faith_icon_list[i],
                (sprites, faith_icon) => {
                    // The callback receives the slot it was given and casts it back to Image; the
                    // sprite is applied only when at least one came back, and SetNativeSize then
                    // resizes the image to that sprite's pixel size.
                    if (sprites.Length > 0) {
                        var image = (Image)faith_icon;
                        image.sprite = sprites[0];
                        image.SetNativeSize ();
                    }
                });
        }
    }
}
}
