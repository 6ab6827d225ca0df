/*
 * Fills one equipment icon slot: a background image, a slot number image, and a CpItemIcon plus a
 * lock image found by child name. Awake locates those children and hides the number image until
 * SetSlotIndexImage shows it; the setters then pass data straight to the found components.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
public class CpClosetDetailViewCellBinder : CpStatusPanelBinderBase
{
    private CpItemIcon item_icon_;
    private Image item_icon_image_;
    [SerializeField]
    private Image image_equip_bg_; //装備BG
    [SerializeField]
    private Image image_number_; //スロット番号
    
    public void Awake()
    {
        // Searches the whole subtree depth first; if several children share a name, the last one
        // visited wins.
        if (item_icon_ == null)
        {
            Traverse(transform);
        }
        image_number_.gameObject.SetActive(false);
    }

    private void Traverse(Transform t)
    {
        foreach (Transform child in t)
        {
            switch(child.name)
            {
                case "ItemIcon":
                    item_icon_ = child.GetComponent<CpItemIcon>();
                    break;
                case "longtap":
                    item_icon_image_ = child.GetComponent<Image>();
                    break;
            }
            Traverse(child);
        }
    }

    //装備枠BG指定
    public void SetEquipmentBG(Sprite spr)
    {
        image_equip_bg_.sprite = spr;
    }
    //アイコンの鍵指定
    public void SetLockIcon(Sprite spr)
    {
        // The lock sprite goes on the child named longtap, found in Traverse.
        item_icon_image_.sprite = spr;
    }
    //装備Icon指定
    public void SetEquipmentThumbnail(EnumDefine.ASSET_CATEGORY category, string path)
    {
        item_icon_.SetItemImage(category, path);
    }
    //属性指定
    public void SetEquipmentAttribute(EnumDefine.Element element)
    {
        item_icon_.SetElement(element);
    }

    public void Reset()
    {
        item_icon_.Reset();
    }

    public void SetEquipmentPosition(CpItemIcon.EQUIP_TYPE type)
    {
        item_icon_.EquipedIcon(type);
    }

    public void SetSlotIndexImage(Sprite spr)
    {
        image_number_.sprite = spr;
        image_number_.gameObject.SetActive(true);
    }

}
}
