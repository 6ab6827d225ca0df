/*
 * Holds three snapshot classes for UI components, each recording flags so they can be overridden
 * and later restored. CanvasSetting covers a Canvas plus the CanvasScaler and GraphicRaycaster on
 * its GameObject, while ImageSetting and TextSetting each cover one graphic and its raycastTarget
 * flag. In each class, the constructor and Save read the live values, Restore writes them back,
 * and Enable and Optimize change only the live components. Null components are skipped.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CpManagedData.UI.ComponentSettings
{
	[System.Serializable] public class CanvasSetting
	{
		public Canvas _canvas = null;
		public CanvasScaler _canvasScaler = null;
		public GraphicRaycaster _graphicRaycaster = null;
		public bool _enableCanvas = false;
		public bool _enableCanvasScaler = false;
		public bool _enableGraphicRaycaster = false;
		
		public CanvasSetting(Canvas canvas)
		{
			// The scaler and raycaster are looked up only on the canvas's own GameObject. Either
			// one may be missing, and a missing one stays null and is skipped by every later call,
			// separately from the others.
			GameObject go = (canvas != null) ? canvas.gameObject : null;
			_canvas = canvas;
			_canvasScaler = (go != null) ? go.GetComponent<CanvasScaler>() : null;
			_graphicRaycaster = (go != null) ? go.GetComponent<GraphicRaycaster>() : null;
			
			if(_canvas != null)
				_enableCanvas = _canvas.enabled;
			if(_canvasScaler != null)
				_enableCanvasScaler = _canvasScaler.enabled;
			if(_graphicRaycaster != null)
				_enableGraphicRaycaster = _graphicRaycaster.enabled;
		}
		
		public void Save()
		{
			if(_canvas != null)
				_enableCanvas = _canvas.enabled;
			if(_canvasScaler != null)
				_enableCanvasScaler = _canvasScaler.enabled;
			if(_graphicRaycaster != null)
				_enableGraphicRaycaster = _graphicRaycaster.enabled;
		}
		
		public void Restore()
		{
			if(_canvas != null)
				_canvas.enabled = _enableCanvas;
			if(_canvasScaler != null)
				_canvasScaler.enabled = _enableCanvasScaler;
			if(_graphicRaycaster != null)
				_graphicRaycaster.enabled = _enableGraphicRaycaster;
		}
		
		public void Enable(bool enable)
		{
			if(_canvas != null)
				_canvas.enabled = enable;
			if(_canvasScaler != null)
				_canvasScaler.enabled = enable;
			if(_graphicRaycaster != null)
				_graphicRaycaster.enabled = enable;
		}
		
		/// <summary>
		/// This disables only the GraphicRaycaster, and the canvas and scaler keep their current
		/// state.
		/// </summary>
		public void Optimize()
		{
			if(_graphicRaycaster != null)
				_graphicRaycaster.enabled = false;
		}
	}
	
	[System.Serializable] public class ImageSetting
	{
		public Image _image = null;
		public bool _enableImage = false;
		public bool _enableRaycastTarget = false;
		
		public ImageSetting(Image image)
		{
			_image = image;
			if(_image != null)
			{
				_enableImage = _image.enabled;
				_enableRaycastTarget = _image.raycastTarget;
			}
		}
		
		public void Save()
		{
			if(_image != null)
			{
				_enableImage = _image.enabled;
				_enableRaycastTarget = _image.raycastTarget;
			}
		}
		
		public void Restore()
		{
			if(_image != null)
			{
				_image.enabled = _enableImage;
				_image.raycastTarget = _enableRaycastTarget;
			}
		}
		
		/// <summary>
		/// One value sets both enabled and raycastTarget, so Enable(true) also turns raycasting on
		/// even if it was off when the snapshot was taken.
		/// </summary>
		public void Enable(bool enable)
		{
			if(_image != null)
			{
				_image.enabled = enable;
				_image.raycastTarget = enable;
			}
		}
		
		/// <summary>
		/// This clears only raycastTarget and leaves the image's enabled flag as it is.
		/// </summary>
		public void Optimize()
		{
			if(_image != null)
			{
				_image.raycastTarget = false;
			}
		}
	}
	
	[System.Serializable] public class TextSetting
	{
		public Text _text = null;
		public bool _enableText = false;
		public bool _enableRaycastTarget = false;
		
		public TextSetting(Text text)
		{
			_text = text;
			if(_text != null)
			{
				_enableText = _text.enabled;
				_enableRaycastTarget = _text.raycastTarget;
			}
		}
		
		public void Save()
		{
			if(_text != null)
			{
				_enableText = _text.enabled;
				_enableRaycastTarget = _text.raycastTarget;
			}
		}
		
		public void Restore()
		{
			if(_text != null)
			{
				_text.enabled = _enableText;
				_text.raycastTarget = _enableRaycastTarget;
			}
		}
		
		/// <summary>
		/// As in ImageSetting.Enable, one value drives both enabled and raycastTarget.
		/// </summary>
		public void Enable(bool enable)
		{
			if(_text != null)
			{
				_text.enabled = enable;
				_text.raycastTarget = enable;
			}
		}
		
		public void Optimize()
		{
			if(_text != null)
			{
				_text.raycastTarget = false;
			}
		}
	}
}
