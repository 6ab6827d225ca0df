/*
 * Gives each pooled cell a settable DataIndex naming the data item it shows.
 */
namespace SELLEVIK.Chopin
{
	using UnityEngine;

	/// <summary>
	/// SELLEVIK.Chopin.CpScrollRectRecycleのセルの基底クラス
	/// </summary>
	public class CpScrollRectRecycleCellBase : MonoBehaviour
	{
		protected int data_index_;

		public int DataIndex
		{
			get { return data_index_; }
			set { data_index_ = value; }
		}
	}
}
