/*
 * Builds one list row holding kCellCount copies of a faith cell template, which FaithListBase
 * wires and fills.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin

{
	public class FaithListCell : CpScrollRectRecycleCellBase
	{
		public static readonly int kCellCount = 5;
		[SerializeField]
		GameObject faith_cell_base_;

		private void Awake()
		{
			for (int i = 0; i < kCellCount; i++)
			{
				var instance = Instantiate(faith_cell_base_);
				instance.transform.SetParent(this.transform, false);
			}
		}
	}
}
