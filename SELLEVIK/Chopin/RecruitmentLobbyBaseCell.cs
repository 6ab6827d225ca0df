/*
 * Finds its text, loading marker and job icon by child name when the object wakes, then
 * SetupParamater writes the given sprite, text and loading flag to them.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    public class RecruitmentLobbyBaseCell : MonoBehaviour
    {
        private	Text text_;
        private	Transform loading_;
        private	Image job_icon_;

		void Awake()
		{
			if(text_ == null)
			{
				Traverse(transform);
			}
		}

		/// <summary>
		/// 全てのTransformコンポーネントを探す
		/// </summary>
		void Traverse(Transform t)
        {
			Transform child;
			// 子ノードの繰り返し
			foreach (Transform transChild in t)
			{
				child = transChild;
				
				switch(child.name)
				{
				   case "Text":
					   text_ = child.GetComponent<Text>();
					   break;
				   case "loading_s":
					   loading_ = child.GetComponent<Transform>();
					   break;
				   case "job_icon_var":
					   job_icon_ = child.GetComponent<Image>();
					   break;
				}
				
				Traverse(child);
			}
        }

        /// <summary>
        /// All three children must exist, since their fields are used here without null checks.
        /// </summary>
        public void SetupParamater(Sprite sprite, string text, bool loading)
        {
            job_icon_.sprite = sprite;
            text_.text = text;
            loading_.gameObject.SetActive(loading);
        }
    }
}
