using UnityEngine;

namespace SELLEVIK.Chopin
{
	/// <summary>
	/// Cp UI common manager.
	/// </summary>
	public class CpUICommonManager : MonoBehaviour
	{
		/// <summary>
		/// Gets or sets the common pop s1 btn.
		/// </summary>
		/// <value>The common pop s1 btn.</value>
		public CpCommonPopS1Btn CommonPopS1Btn
		{
			// These are set from outside; the base behaviours read them through FindObjectOfType
			// and get null until they have been assigned.
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the common pop s2 btn.
		/// </summary>
		/// <value>The common pop s2 btn.</value>
		public CpCommonPopS2Btn CommonPopS2Btn
		{
			get;
			set;
		}


		/// <summary>
		/// Gets or sets the common loading.
		/// </summary>
		/// <value>The common loading.</value>
		public CpCommonLoading CommonLoading
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the common tips 
		/// </summary>
		/// <value>The common pop tips</value>
		public CpCommonPopTips CommonTips
		{
			get;
			set;
		}
	}
}
