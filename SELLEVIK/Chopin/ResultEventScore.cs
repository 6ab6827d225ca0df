/*
 * Shows one event score string in a bound Text. Setup works only after Awake has bound the field.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	public class ResultEventScore : MonoBehaviour
	{
		#region Components
		public class Component : ITransformToClassBinder
		{
			public Text score;
		}
		private Component component_ = new Component();
		#endregion

		void Awake()
		{
			UnityExtensionMethod.Bind(component_, this.transform);
		}

		public void Setup(string score)
		{
			component_.score.text = score;
		}
	}
}
