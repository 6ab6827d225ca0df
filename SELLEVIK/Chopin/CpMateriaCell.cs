/*
 * Shows one material entry in a grid cell. SetUp binds the cell's child components, then fills the
 * icon image, the possession count text and the name from a MaterialInfo. It also sets a tap
 * action on the icon, so a tap raises OnClickButton with that same MaterialInfo.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    public class CpMateriaCell : CpApplicationUIBase
    {
        #region Public Event Action
        /// <summary> プランボタン押下時のイベント </summary>
        public event Action<CpMateriaWindow.MaterialInfo> OnClickButton;
        #endregion

        #region Base Functions
        /// <summary>
        /// Fields are filled from the cell's transform by Bind on every SetUp, before any of them
        /// is used.
        /// </summary>
        private readonly Components components_ = new Components();
        #endregion

        #region Public Functions
        /// <summary> セットアップ処理 </summary>
        public void SetUp(CpMateriaWindow.MaterialInfo material_info)
        {
            components_.Bind(transform);
            components_.item_icon.SetItemImage(material_info.AssetCategory, material_info.ThumbPath,null);
            components_.item_icon.SetFreeText(material_info.PossessionCount.ToString(), material_info.AssetCategory, false);
            // The lambda captures material_info, so a tap reports the info given to this SetUp
            // call; the icon's own data argument is ignored.
            components_.item_icon.SetButtonAction(CpItemIcon.BUTTON_ACTION_TYPE.TAP, (data) => { if (OnClickButton != null) OnClickButton.Invoke(material_info); });
            components_.item_name.text = material_info.MaterialName;
        }
        #endregion

        #region private class
        // コンポーネントクラス
        class Components : ITransformToClassBinder
        {
            public CpItemIcon item_icon;
            public Text item_name;
            public Text item_num;
        }
        #endregion
    }
}
