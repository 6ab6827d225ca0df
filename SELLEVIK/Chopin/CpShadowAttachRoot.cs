///
/// CpShadowAttachRoot.cs
///
using UnityEngine;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin {
	/// <summary>
	/// Cp shadow attach root.
	/// </summary>
	public class CpShadowAttachRoot : MonoBehaviour {
		/// <summary>
		/// 影の付加対象を指定する
		/// </summary>
		[SerializeField]
		private Transform attach_root_;
		
		/// <summary>
		/// アタッチルートのゲッター
		/// </summary>
		public Transform AttachRoot
		{
			// Read by CpShadowObject.UpdateShadowSetting to pick the point the shadow follows.
			get
			{
				return attach_root_;
			}
		}
	}
}
