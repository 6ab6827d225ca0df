/*
 * Base for status view panels that are built from prefabs under Resources and that show whether a
 * value rose, fell or stayed the same. Create loads the prefab named after the requested component
 * type, attaches it under a parent at a chosen position and records the owning UI. SetValueUpDown
 * then compares two numbers and sets the arrow objects and the text color to match.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    using UI = UnityEngine.UI;

    /// <summary>
    /// ステータスビューの親
    /// </summary>
    public class StatusViewPanel : MonoBehaviour
    {
        //==============================================================================
        // メンバ
        //==============================================================================
        /// <summary>プレファブのパス</summary>
        private static string kPrefabDirectoryPath = "UI/Common/StatusView/{0}";

        /// <summary>RectTransformを格納する変数</summary>
        private RectTransform rect_transform_;

        /// <summary>ステータス表示を持っているUIを取得する</summary>
        public CpApplicationUIBase Owner { get; private set; }
        /// <summary>RectTransformを取得する</summary>
        public RectTransform RectTransform
        {
            get
            {
                // Fetched on first access and cached afterwards.
                if (rect_transform_ == null)
                {
                    rect_transform_ = gameObject.GetComponent<RectTransform>();
                }
                return rect_transform_;
            }
        }
        /// <summary>ステータスビューを生成する</summary>
        public static T Create<T>(GameObject parent, CpApplicationUIBase owner, int sibling_index = -1) where T : Component
        {
            // The {0} slot in kPrefabDirectoryPath takes the component type name, so Create<Foo>
            // loads UI/Common/StatusView/Foo.
            var go = Instantiate(Resources.Load<GameObject>(string.Format(kPrefabDirectoryPath, typeof(T).Name)));
            go.transform.SetParent(parent.transform, false);
            // A negative index, including the default of -1, puts the panel after all existing
            // children. An index of 0 or more places it at that sibling position.
            if (sibling_index < 0)
            {
                go.transform.SetAsLastSibling();
            }
            else
            {
                go.transform.SetSiblingIndex(sibling_index);
            }
            var UI = go.GetOrAddComponent<T>();
            (UI as StatusViewPanel).Owner = owner;
            return UI;
        }
        /// <summary>UPかDownの矢印を設定する</summary>
        public void SetValueUpDown(UI.Text text, int before, int after, Transform up, Transform down)
        {
            // Example: before 10 and after 12 shows only the up arrow with the Value_Up color.
            // Equal values hide both arrows and use Default.
            if (after > before)
            {
                up.gameObject.SetActive(true);
                down.gameObject.SetActive(false);
                text.SetColor(EnumDefine.TEXT_COLOR_TYPE.Value_Up);
            }
            else if (after < before)
            {
                up.gameObject.SetActive(false);
                down.gameObject.SetActive(true);
                text.SetColor(EnumDefine.TEXT_COLOR_TYPE.Value_Down);
            }
            else
            {
                up.gameObject.SetActive(false);
                down.gameObject.SetActive(false);
                text.SetColor(EnumDefine.TEXT_COLOR_TYPE.Default);
            }
        }
    }
}
