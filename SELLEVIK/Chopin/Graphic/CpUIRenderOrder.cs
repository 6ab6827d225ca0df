/*
 * Stores an integer draw order on a GameObject; CpCanvas.ReorderUI sorts children by it.
 */
using UnityEngine ;

namespace SELLEVIK.Chopin.Graphic
{
	public class CpUIRenderOrder : MonoBehaviour
	{
		/// <summary>
		/// 描画順
		/// </summary>
		[SerializeField]
		private int order_ ;
		
		public int Order{ get{ return order_ ; } set{ order_ = value ; } }
	}
}
