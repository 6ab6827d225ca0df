/*
 * Relays the Unity EventSystem pointer and drag callbacks received on its GameObject to plain C#
 * events, so an object that is not a component, such as the idle state of the character top
 * screen, can react to touches on the model view area. Each handler raises its event only when a
 * subscriber exists; with none the callback is dropped. Subscribers stay referenced by these
 * events until they remove themselves.
 */
using System;
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	public class CpModelViewEventBinder : UnityEngine.MonoBehaviour , UnityEngine.EventSystems.IPointerDownHandler 
			, UnityEngine.EventSystems.IPointerUpHandler 
			, UnityEngine.EventSystems.IBeginDragHandler
			, UnityEngine.EventSystems.IEndDragHandler
			, UnityEngine.EventSystems.IDragHandler
	{
		/// <summary>
		/// Event data is passed on unchanged; OnDrag listeners read its delta.
		/// </summary>
		public event Action<UnityEngine.EventSystems.PointerEventData>  OnPointerDownDelegater;
		public event Action<UnityEngine.EventSystems.PointerEventData>  OnPointerUpDelegater;
		
		public event Action<UnityEngine.EventSystems.PointerEventData>  OnBeginDragDelegater;
		public event Action<UnityEngine.EventSystems.PointerEventData>  OnEndDragDelegater;
		public event Action<UnityEngine.EventSystems.PointerEventData>  OnDragDelegater;
		
    public void OnPointerDown(UnityEngine.EventSystems.PointerEventData event_data)
    { 		
    	if(null != OnPointerDownDelegater){
    		OnPointerDownDelegater(event_data);
    	}
		}
		
    public void OnPointerUp(UnityEngine.EventSystems.PointerEventData event_data)
    { 		
    	if(null != OnPointerUpDelegater){
    		OnPointerUpDelegater(event_data);
    	}
		}

    public void OnBeginDrag(UnityEngine.EventSystems.PointerEventData event_data) 
    {		
    	if(null != OnBeginDragDelegater){
    		OnBeginDragDelegater(event_data);
    	}
		}

		public void OnEndDrag(UnityEngine.EventSystems.PointerEventData event_data)
    {	
    	if(null != OnEndDragDelegater){
    		OnEndDragDelegater(event_data);
    	}
		}

    public void OnDrag(UnityEngine.EventSystems.PointerEventData event_data)    
    {    	
    	if(null != OnDragDelegater){
    		OnDragDelegater(event_data);
    	}
    }
    
    
  }
}
