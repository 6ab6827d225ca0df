using UnityEngine;

namespace SmartBeat {
	public class SmartBeatIOSBinding
	{
		#if UNITY_IOS
		#pragma warning disable 0618
		#pragma warning disable 0169
		#endif
	}
}
