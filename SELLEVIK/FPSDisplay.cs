using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

/// <summary>
/// Runs in edit mode too, so the overlay also shows in the editor.
/// </summary>
[ExecuteInEditMode]
public class FPSDisplay : MonoBehaviour
{
	private float accum = 0;
	private int frames = 0;
	private float fps = 0;
	private Color color = Color.white;
	private string sFPS = System.String.Empty;
	private GUIStyle style;

	private float guiWidth = 200f;
	private float guiHeight = 50f;
	private int guiFontScale = 20;
	
	public Rect startRect = new Rect( 170, 44, 400, 50 ); // 描画位置とサイズ
	public bool updateColor = true; // True if you want the color to change based on the FPS
	public bool allowDrag = true;   // True to allow the overlay to be dragged by the mouse
	public float frequency = 1;     // The update frequency of the fps
	public int nbDecimal = 1; 	 	// How many decimal do you want to display.

	void OnEnable()
	{
		// Each enable resets the window to the fixed position and size, discarding any drag and
		// the inspector value.
		float w = guiWidth;
		float h = guiHeight;
		Rect r = new Rect( 170, 44, w, h );
		startRect = r;
	}

	void Start()
	{
		StartCoroutine( FPS() );
	}

	void Update()
	{
		// Sums instantaneous frame rates scaled by time scale; dividing by frame count gives their
		// mean.
		accum += Time.timeScale / Time.deltaTime;
		++frames;
	}

	IEnumerator FPS()
	{
		for(;;)
		{
			// Update the FPS
			fps = accum / (float)frames;

			// Thresholds: 30 and up is green, 25 to under 30 yellow, below 25 red.
			if( fps >= 30f )
				color = Color.green;
			else if( fps >= 25f )
				color = Color.yellow;
			else
				color = Color.red;

			accum = 0.0f;
			frames = 0;
			// Counters reset each interval, so each reading covers only the last frequency
			// seconds.
			yield return new WaitForSeconds( frequency );
		}
	}

	void OnGUI()
	{
		// The style is built lazily here because GUI.skin can only be read during OnGUI.
		if( style == null )
		{
			style = new GUIStyle( GUI.skin.label );
			style.normal.textColor = Color.white;
			style.alignment = TextAnchor.MiddleCenter;
			style.fontSize = guiFontScale;
		}

		GUI.color = updateColor ? color : Color.white;

		// Storing the returned rect keeps the dragged position across frames.
		startRect = GUI.Window( 1, startRect, DoMyWindow, string.Empty );
	}


	void DoMyWindow( int windowID )
	{
		// Decimals are limited to 0 through 10, so a format such as "f1" is always valid.
		sFPS = fps.ToString( "f" + Mathf.Clamp( nbDecimal, 0, 10 ) );
		GUI.Label( new Rect( 0, 0, startRect.width, startRect.height ), sFPS + " FPS", style );

		if( allowDrag == true )
		{
			// Dragging is handled from the whole window area.
			GUI.DragWindow();
		}
	}
}
