/*
 * Limits which UI elements under this GameObject take raycasts. Awake gathers every Image, Text
 * and GraphicRaycaster in the hierarchy, inactive ones included, then builds the target list. That
 * list holds the components on the Inspector-assigned GameObjects or, if none are assigned, those
 * whose raycastTarget or enabled flag was already on; Button and Toggle graphics are added as
 * well. Awake then turns raycasting off for everything it gathered. Because OnEnable runs after
 * Awake, the targets come straight back on, and from then on enabling or disabling this component
 * switches only the target list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Reflection;

namespace SELLEVIK.Chopin 
{
    public class UIRaycastContoller : MonoBehaviour 
    {
        /// <summary>
        /// Each listed GameObject contributes only its own Image, Text and GraphicRaycaster, not
        /// its children's; null entries are skipped.
        /// </summary>
        [SerializeField,Tooltip("RaycastTarget制御対象オブジェクト")]
        private List<GameObject> go_target_list_ = new List<GameObject>();
        /// <summary>
        /// Every gathered component; Awake switches all of them off once.
        /// </summary>
        private List<UIBehaviour> all_component_list_ = new List<UIBehaviour>();
        /// <summary>
        /// Components switched by SetRaycaster; a duplicate entry simply receives the same value
        /// twice.
        /// </summary>
        private List<UIBehaviour> component_target_list_ = new List<UIBehaviour>();

        /// <summary>
        /// 初期処理
        /// </summary>
        void Awake() 
        {
            //子階層すべてのComponentをリストに追加
            this.FindAllComponents<Image>();
            this.FindAllComponents<Text>();
            this.FindAllComponents<GraphicRaycaster>();

            //Inspector上にGoが設定されていない場合は自身に設定されているRaycastTargetを採用する
            if (this.go_target_list_.Count == 0)
            {
                foreach (var target in this.all_component_list_)
                {
                    if (target == null)
                        continue;

                    // This is an exact type comparison, so a subclass of Image or Text is gathered
                    // but matches none of these branches and is never recorded or switched.
                    if (target.GetType() == typeof(UnityEngine.UI.Image))
                    {
                        this.SaveSetting<UnityEngine.UI.Image>((UnityEngine.UI.Image)target);
                    }
                    else if (target.GetType() == typeof(UnityEngine.UI.Text))
                    {
                        this.SaveSetting<UnityEngine.UI.Text>((UnityEngine.UI.Text)target);
                    }
                    else if (target.GetType() == typeof(UnityEngine.UI.GraphicRaycaster))
                    {
                        this.SaveSetting<UnityEngine.UI.GraphicRaycaster>((UnityEngine.UI.GraphicRaycaster)target);
                    }
                }
            }
            else
            {
                foreach (var go_target in this.go_target_list_)
                {
                    this.AddTargetComponent<UnityEngine.UI.Image>(go_target);
                    this.AddTargetComponent<UnityEngine.UI.Text>(go_target);
                    this.AddTargetComponent<UnityEngine.UI.GraphicRaycaster>(go_target);
                }
            }

            //ボタンのタップ領域を調整
            this.FixButtanTargetGraphics();

            //トグルのタップ領域を調整
            this.FixToggleGraphics();

            //子階層すべてのRaycastTargetをOFF
            this.DisableRaycastTargetAllComponents();
        }

        void OnEnable()
        {
            // On first activation this runs after Awake, so the targets that Awake just switched
            // off are switched back on.
            this.SetRaycaster(true);
        }

        void OnDisable()
        {
            // With the targets off as well, none of the gathered components receive raycasts while
            // this component is disabled.
            this.SetRaycaster(false);
        }

        /// <summary>
        /// 子階層すべてのRaycastTarget、GraphicRaycasterをOFF
        /// </summary>
        private void DisableRaycastTargetAllComponents()
        {
            foreach (var target in this.all_component_list_) 
            {
                // Targets are switched off here too; OnEnable restores them.
                if (target.GetType() == typeof(UnityEngine.UI.Image)) 
                {
                    ((UnityEngine.UI.Image)target).raycastTarget = false;
                }
                else if (target.GetType() == typeof(UnityEngine.UI.Text)) 
                {
                    ((UnityEngine.UI.Text)target).raycastTarget = false;
                }
                else if (target.GetType() == typeof(UnityEngine.UI.GraphicRaycaster)) 
                {
                    ((UnityEngine.UI.GraphicRaycaster)target).enabled = false;
                }
            }
        }

        /// <summary>
        /// Can be called directly and touches only the target list. Graphics of types other than
        /// Image or Text, such as a Button whose targetGraphic is a RawImage, match no branch and
        /// stay as they are.
        /// </summary>
        public void SetRaycaster(bool flg)
        {
            foreach (var target in this.component_target_list_) 
            {
                if (target.GetType() == typeof(UnityEngine.UI.Image)) 
                {
                    ((UnityEngine.UI.Image)target).raycastTarget = flg;
                }
                else if (target.GetType() == typeof(UnityEngine.UI.Text)) 
                {
                    ((UnityEngine.UI.Text)target).raycastTarget = flg;
                }
                else if (target.GetType() == typeof(UnityEngine.UI.GraphicRaycaster)) 
                {
                    ((UnityEngine.UI.GraphicRaycaster)target).enabled = flg;
                }
            }
        }

        /// <summary>
        /// 子階層すべての指定型のComponentをリストに追加
        /// </summary>
        private void FindAllComponents<T>() where T : UIBehaviour
        {
            // Passing true includes inactive children and this GameObject itself.
            var component_list = this.gameObject.GetComponentsInChildren<T>(true);
            this.all_component_list_.AddRange(component_list);
        }

        /// <summary>
        /// Savaモードに追加するComponentをリストに追加
        /// </summary>
        private void AddTargetComponent<T>(GameObject go_target) where T : UIBehaviour
        {
            if (go_target != null)
            {
                T component = go_target.GetComponent<T>();
                if (component != null) 
                {
                    //対象リストに追加
                    this.component_target_list_.Add(component);
                }
            }
        }

        /// <summary>
        /// ボタンのタップ領域を調整
        /// </summary>
        private void FixButtanTargetGraphics()
        {
            var button_list = this.gameObject.GetComponentsInChildren<UnityEngine.UI.Button>(true);
            foreach (var button in button_list)
            {
                // Every Button in the hierarchy becomes a target, whether or not it lies under the
                // Inspector list and whether or not its graphic had raycastTarget on.
                if (button.targetGraphic != null && !this.component_target_list_.Contains(button.targetGraphic))
                {
                    //対象リストに追加
                    this.component_target_list_.Add(button.targetGraphic);
                }
            }
        }

        /// <summary>
        /// トグルのタップ領域を調整
        /// </summary>
        private void FixToggleGraphics()
        {
            var toggle_list = this.gameObject.GetComponentsInChildren<UnityEngine.UI.Toggle>(true);
            foreach (var toggle in toggle_list)
            {
                if (toggle.targetGraphic != null && !this.component_target_list_.Contains(toggle.targetGraphic))
                {
                    //対象リストに追加
                    this.component_target_list_.Add(toggle.targetGraphic);
                }

                // graphic is the Toggle's on-state graphic, added so that it also stays
                // hit-testable alongside the background.
                if (toggle.graphic != null && !this.component_target_list_.Contains(toggle.graphic))
                {
                    //対象リストに追加
                    this.component_target_list_.Add(toggle.graphic);
                }
            }
        }

        /// <summary>
        /// ユニークなRaycastTargetを保持するリストへ設定
        /// </summary>
        private void SaveSetting<T>(T component_target) where T : UIBehaviour
        {
            if (component_target != null) 
            {
                // Image and Text inherit a public raycastTarget property, so only its current
                // value decides: an Image with it off is left out and stays off after Awake.
                // GraphicRaycaster has no such property, so info is null and it falls through to
                // the enabled check below.
                PropertyInfo info = typeof(T).GetProperty("raycastTarget");
                if (info != null) 
                {
                    var raycast_target = info.GetValue(component_target, null);
                    if ((bool)raycast_target) 
                    {
                        //対象リストに追加
                        this.component_target_list_.Add(component_target);
                    }
                }
                else if (component_target.GetType() == typeof(UnityEngine.UI.GraphicRaycaster)) 
                {
                    info = typeof(T).GetProperty("enabled");
                    if (info != null) 
                    {
                        var raycast = info.GetValue(component_target, null);
                        if ((bool)raycast) 
                        {
                            //対象リストに追加
                            this.component_target_list_.Add(component_target);
                        }
                    }
                }
            }
        }
    }
}
