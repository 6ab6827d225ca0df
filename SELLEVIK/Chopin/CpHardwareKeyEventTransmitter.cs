///
/// CpHardwareKeyEventTransmitter.cs
///
/// UnityイベントをCpGameMain(OnSystemEvent)に伝えます。
///
using UnityEngine;
using UnityEngine.EventSystems;

namespace SELLEVIK.Chopin {
	/// <summary>
	/// RequireComponent makes the editor add CpGameMain alongside this component, so the
	/// GetComponent call in Awake has a CpGameMain on the same object to find.
	/// </summary>
	[RequireComponent( typeof( CpGameMain ) )]
	public class CpHardwareKeyEventTransmitter : MonoBehaviour {
		/// <summary>
		/// KeyEvent intercept
		/// </summary>
		public enum Event
		{
			/// <summary>
			/// Back key
			/// </summary>
			Back = -100,
			/// <summary>
			/// Menu key
			/// </summary>
			Menu = -101,
		}

		[SerializeField]
		private KeyCode  back_key_;

		[SerializeField]
		private KeyCode  menu_key_;
		
		private CpGameMain game_main_;
		
		void Awake ()
		{
			game_main_ = GetComponent<CpGameMain>();
		}
		
		void Update()
		{
			// Key presses are dropped while there is no current EventSystem or it, or its input
			// module, is missing or disabled, so turning the EventSystem off also silences Back
			// and Menu.
			if( EventSystem.current == null || !EventSystem.current.enabled ||
			    EventSystem.current.currentInputModule == null ||
			    !EventSystem.current.currentInputModule.enabled )
			{
				return;
			}

			// Escape is checked in addition to the configurable key; because of the `||`, pressing
			// both in one frame still sends a single Back event.
			if( Input.GetKeyDown( KeyCode.Escape ) || Input.GetKeyDown( back_key_ ) )
			{
				game_main_.SendEvent( (int)Event.Back, null );
			}
			
			if( Input.GetKeyDown( KeyCode.Menu ) || Input.GetKeyDown( menu_key_ ) )
			{
				game_main_.SendEvent( (int)Event.Menu, null );
			}
		}
		
		/// <summary>
		/// Unity calls Reset when the component is added or reset in the editor, which seeds the
		/// two keys with these defaults.
		/// </summary>
		void Reset() 
		{
			back_key_ = KeyCode.Escape;
			menu_key_ = KeyCode.Menu;
		}
		
	}
}
