///
/// CpProfilerFrameEndExecuter.cs
///
using UnityEngine;

namespace SELLEVIK.Chopin {
	[AddComponentMenu("")]
	[RequireComponent(typeof(CpProfilerDisplay))]
	public class CpProfilerFrameEndExecuter : MonoBehaviour
	{
		[SerializeField]
		private CpProfilerDisplay	display;

		void Awake()
		{
			display = GetComponent<CpProfilerDisplay>();
		}

		/// <summary>
		/// LateUpdate runs after every Update of the frame, so it ends the stopwatch interval that
		/// CpProfilerDisplay.Update started.
		/// </summary>
		void LateUpdate()
		{
			display.CalcAndDisplay();
		}
	}
}
