/*
 * Controls the panel that shows one acquired ability. Its name, description, item icon, rarity and
 * new flag are set through an Animator and through UI texts bound from child objects in Awake.
 * Open stores a callback that Close runs once, after destroying the icon and firing the Close
 * trigger.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	public class AbilityGachaNewManipulator : MonoBehaviour
	{
		public enum RarityParameter
		{
			B = 0,
			A,
			S,
			SJ,
			SS,
			SSJ
		}

		private Animator animator_;
		private Transform ItemIcon_locator;
		private System.Action on_close_;
		/// <summary>
		/// Holds the Text fields filled by binding the ability_content child; they stay unset if
		/// that child is missing.
		/// </summary>
		private Components components_ = new Components();
		
		void OnDestroy()
		{
		}
		
		void Awake()
		{
			animator_ = gameObject.GetComponent<Animator>();

			transform.TryFind("ability_content", (t) => components_.Bind(t));
			transform.TryFind("ItemIcon_locator", (t) => ItemIcon_locator = t);
		}

		public void SetName(string name)
		{
			components_.ability_tx1_name.text = name;
		}

		public void SetDescription(string name)
		{
			components_.ability_tx2_description.text = name;
		}

		public void Open(System.Action on_close)
		{
			on_close_ = on_close;
			animator_.SetTrigger("Open");
		}

		public void Close()
		{
			// Icons are both destroyed and detached so the locator has no children left this
			// frame, since object destruction is deferred.
			foreach(Transform t in ItemIcon_locator)
				GameObject.DestroyObject(t.gameObject);
			ItemIcon_locator.DetachChildren();
			
			animator_.SetTrigger("Close");
			if (on_close_ != null)
			{
				// The callback is cleared before it runs, so a second Close, even one made from
				// inside it, does not call it again.
				var call = on_close_;
				on_close_ = null;
				call();
			}
		}
		
		public void SetIcon(EnumDefine.ASSET_CATEGORY acid, int aid)
		{
			foreach(Transform t in ItemIcon_locator)
				GameObject.DestroyObject(t.gameObject);
			
			ItemIcon_locator.DetachChildren();

			var item = CpItemIcon.Duplicate();
			item.transform.SetParent(ItemIcon_locator,false);
			item.SetItemImage(acid, aid);
		}
		
		public void ResetBools()
		{
			Array.ForEach(animator_.parameters, 
			              p => {
				if(p.type == AnimatorControllerParameterType.Bool)
					animator_.SetBool(p.nameHash, false);
			});
		}

		public void SetNew()
		{
			animator_.SetBool("new", true);
		}
		
		/// <param name="param">Parameter.</param>
		public void SetRarityParameter(RarityParameter param)
		{
			animator_.SetInteger("rarity", (int)param);
		}
		
		class Components : ITransformToClassBinder
		{
			public UnityEngine.UI.Text ability_tx1_name;
			public UnityEngine.UI.Text ability_tx2_description;
		}
	}
}
