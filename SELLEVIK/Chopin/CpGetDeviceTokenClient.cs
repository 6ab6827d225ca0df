/*
 * Unity component that asks the push library for a device token and passes the resulting token or
 * error to every registered listener. The push object is created on the first GetDeviceToken call
 * and reused afterwards, with this component as its listener. Results therefore arrive through
 * OnGetDeviceToken and OnPushError, which dispatch them to the listeners.
 */
using UnityEngine;
using System.Collections.Generic;
using Valvador.Push;

namespace SELLEVIK.Chopin
{
	public class CpGetDeviceTokenClient : MonoBehaviour,
		NpPush.INpPushListener
	{
		private NpPush valvador_push_;
		private List<ICpGetDeviceTokenClientListener> listener_list_ = new List<ICpGetDeviceTokenClientListener>();

		#region public function
		public CpGetDeviceTokenClient()
		{
		}

		public void GetDeviceToken( string sender_id )
		{
			if( valvador_push_ == null )
			{
				valvador_push_ = new NpPush( gameObject, this);
			}
			valvador_push_.GetDeviceToken( sender_id );
		}

		public void AddListener(ICpGetDeviceTokenClientListener listener)
		{
			// Duplicate registrations are ignored, so each listener is called at most once per
			// event.
			if(listener_list_.Contains( listener ) )
			{
				return;
			}
			listener_list_.Add( listener );
		}

		public void RemoveListener( ICpGetDeviceTokenClientListener listener )
		{
			listener_list_.Remove( listener );
		}
		#endregion
		
		#region NpPush.INpPushListener
		public void OnGetDeviceToken( string device_token )
		{
			DispatchGetDeviceTokenEvent( device_token );
		}

		public void OnPushError( string error_message)
		{
			DispatchPushErrorEvent( error_message );
		}
		#endregion

		#region private function
		private void DispatchGetDeviceTokenEvent( string device_token )
		{
			// The list is copied once before the loop, so listeners added during dispatch are not
			// called this round.
			ICpGetDeviceTokenClientListener[] listeners = listener_list_.ToArray();
			for (int i = 0, size = listeners.Length; i < size;++i )
			{
				listeners[i].OnGetDeviceToken( device_token );
			}
		}

		private void DispatchPushErrorEvent( string error_message )
		{
			// Because the loop works from a copy, a listener removed during dispatch is still
			// called this round.
			ICpGetDeviceTokenClientListener[] listeners = listener_list_.ToArray();
			for (int i = 0, size = listeners.Length; i < size;++i )
			{
				listeners[i].OnPushError( error_message );
			}
		}
		#endregion
	}
}
