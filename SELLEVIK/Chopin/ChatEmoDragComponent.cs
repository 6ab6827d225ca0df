/*
 * A DragComponent that carries EmoId, which ChatEmoPopFsm drop handlers read to find the cell and
 * record favourite slots.
 */
using SELLEVIK.Chopin.Core;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SELLEVIK.Chopin
{
	public class ChatEmoDragComponent : DragComponent
	{
		public int EmoId;

		public override void OnBeginDrag(PointerEventData pointerEventData)
		{
			base.OnBeginDrag(pointerEventData);
		}
	}
}
