/*
 * Holds the world map objects, which CpWorldSelectItem indexes by world id minus one, and plays
 * the darkening animation on a bound Animator.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	public class CpWorldMapListItem : Graphic.ICpUIBase
	{
		public List<GameObject> WorldObjectList {
			get { return world_object_list_;}
		}

		[SerializeField]
		private List<GameObject> world_object_list_;

		private Components ui_ = null;

		private class Components : ITransformToClassBinder
		{
			public Animator QuestWorldMapDark;
		}

		static readonly string DarkAnimationFormat = "que_dark_{0}";
		
		public void SetBgAnimation(int anim)
		{
			// Components are bound on the first call; anim 2 fires the trigger que_dark_2.
			if (this.ui_ == null)
			{
				this.ui_ = new Components();
				this.ui_.Bind(this.transform);
			}
			this.ui_.QuestWorldMapDark.SetTrigger(string.Format(DarkAnimationFormat, anim));
		}
	}
}
