/*
 * Shows a popup built from a prefab and reports which button closed it by that button's GameObject
 * name. Create instantiates the prefab under the parent's foreground canvas, adds this component,
 * and wires every active Button in Setup. It then attaches the background Image and content
 * RectTransform found by child name, and opens the popup. A click closes the popup and only then
 * passes the name to on_click. Disabling the component strips the listeners and destroys the whole
 * popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin {
	public class GenericPopupUIDialog : CpApplicationPopupUIBase {
		private Action<string> action_;
		private Button[] responders_;

		public GenericPopupUIDialog()
		{
		}

		public static GameObject Create(CpSceneBaseWithTitlePanelFsm parent, string prefab_path, string back_ground_image_name, string content_name, Action<string> on_click)
		{
			var prefab = Resources.Load<GameObject>(prefab_path);
			return Create(parent, prefab, back_ground_image_name, content_name, on_click);
		}

		public static GameObject Create(CpSceneBaseWithTitlePanelFsm parent, GameObject prefab, string back_ground_image_name, string content_name, Action<string> on_click)
		{
			var go = GameObject.Instantiate(prefab);
			parent.AddForeGroundCanvas(go);
			var dialog = go.AddComponent<GenericPopupUIDialog>();
			dialog.action_ = on_click;
			dialog.Setup();
			// Find takes a name or path relative to the popup root; a name with no match yields
			// null, and the GetComponent call then throws.
			var background = go.transform.Find(back_ground_image_name).GetComponent<Image>();
			var content = go.transform.Find(content_name).GetComponent<RectTransform>();
			dialog.Attach(background, content);
			dialog.Open(() => {
			});
			return go;
		}

		private void Setup()
		{
			responders_ = gameObject.GetComponentsInChildren<Button>();
			foreach (var button in responders_) {
				button.onClick.RemoveAllListeners();
				button.onClick.AddListener(new ButtonListener(button.name, OnClick).Call);
			}
		}

		void OnDisable()
		{
			foreach (var button in responders_) {
				button.onClick.RemoveAllListeners();
			}
			responders_ = null;
			Destroy(this.gameObject);
		}

		private class ButtonListener {
			public string name_;
			public Action<string> action_;
			public ButtonListener(string name, Action<string> action)
			{
				name_ = name;
				action_ = action;
			}
			public void Call()
			{
				action_.Invoke(name_);
			}
		}

		void OnClick(string name)
		{
			Close(() => {
				action_.Invoke(name);
			});
		}
	}
}
