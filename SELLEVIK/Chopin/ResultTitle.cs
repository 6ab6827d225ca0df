/*
 * Sets a bound Text and background Image for a section heading. Awake binds both fields, so Setup
 * must run after it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	public class ResultTitle : MonoBehaviour
	{
		#region Components
		public class Component : ITransformToClassBinder
		{
			public Image bg;
			public Text text;
		}
		private Component component_ = new Component();
		#endregion

		#region MonoBehaviour
		void Awake()
		{
			UnityExtensionMethod.Bind(component_, this.transform);
		}
		#endregion

		#region API
		public void Setup(string msg, Sprite sprite)
		{
			component_.text.text = msg;
			component_.bg.sprite = sprite;
		}
		#endregion

	}
}
