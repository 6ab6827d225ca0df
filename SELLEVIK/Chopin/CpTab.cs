/*
 * A tab bar made from Buttons: Setup binds each button to its own index and then selects a default
 * tab. Selecting a tab hides every paired content object, shows the matching one, re-enables the
 * previously chosen button, disables the new one, moves it to the end of its parent's children and
 * reports the index and content to the callback. The content is null when the content array has no
 * entry at that index.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using SELLEVIK;

namespace SELLEVIK.Chopin
{
    public class CpTab : MonoBehaviour
    {
        [Header("タブとなるUnityEngine.UI.Buttonオブジェクトをアタッチして下さい。")]
        [SerializeField]
        public Button[] tab_buttons_;

        [Header("タブと対になるGameObjectを指定すると選択時に表示/非表示を自動でやります")]
        [SerializeField]
        public GameObject[] tab_contents_;

        Action<int, GameObject> tab_selected_;

        /// <summary>
        /// Stays -1 until the first selection, which tells Click there is no earlier button to
        /// re-enable.
        /// </summary>
        int current_selected_index = -1;

        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }

        public void Setup(Action<int, GameObject> tab_selected, int default_selected_index = 0)
        {
            tab_selected_ = tab_selected;

            int index = 0;
            foreach (var button in tab_buttons_)
            {
                // A per-iteration copy, because index is declared outside the loop; capturing it
                // directly would make every button report the final count.
                int index_ = index;
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(()=>{
                    Click(index_);
                });
                index++;
            }

            // The default index must be a valid button index, since Click indexes tab_buttons_
            // without a bounds check.
            Click(default_selected_index);
        }

        void Click(int index)
        {
            GameObject content = null;

            if (tab_contents_ != null)
            {
                foreach (var obj in tab_contents_)
                {
                    obj.SetActive(false);
                }

                // The content array may be shorter than the button array; in that case every
                // content stays hidden and the callback receives null.
                if (tab_contents_.Length > index)
                {
                    content = tab_contents_[index];
                    content.SetActive(true);
                }
            }

            if (current_selected_index >= 0)
            {
                tab_buttons_[current_selected_index].interactable = true;
            }

            tab_buttons_[index].interactable = false;

            // Passing the button count as the sibling index moves the selected button to the last
            // position when its parent holds only the tab buttons, so it draws on top of the
            // others.
            tab_buttons_[index].GetComponent<RectTransform>().SetSiblingIndex(tab_buttons_.Length);

            current_selected_index = index;
            if (tab_selected_ != null)
                tab_selected_(index, content);
        }

        /// <summary>
        /// Runs the full click path, so the callback fires even when the index is already selected.
        /// </summary>
        public void Select(int index)
        {
            Click(index);
        }

        public int CurrentIndex
        {
            get
            {
                return current_selected_index;
            }
        }
    }
}
