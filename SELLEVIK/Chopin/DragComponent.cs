/*
 * Makes a UI element draggable. On drag start it creates a temporary image copy of thumbnail_ that
 * follows the pointer, and dims the source element to 60%. The owner must set Use and AddCanvas
 * first. AddCanvas has to parent the copy under a Canvas, because CanvasTransform reads the copy's
 * parent and that parent's Canvas to convert pointer positions. OnEndDrag or DestoryDraggingObject
 * destroys the copy and restores full colour. DropComponent reads Use and thumbnail_ from the
 * dragged object.
 */
using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin;
using System;
using UnityEngine.EventSystems;

namespace SELLEVIK.Chopin
{
    public class DragComponent : MonoBehaviour,
                                 IBeginDragHandler,
                                 IDragHandler,
                                 IEndDragHandler
    {
        /// <summary>
        /// Use gates drag start and drag movement. OnEndDrag runs its cleanup whatever Use is.
        /// </summary>
        public bool Use { get; set; }

        protected GameObject dragging_object_;
        public Image thumbnail_;

        public Action<GameObject> AddCanvas;

        /// <summary>
        /// Returns the parent the copy was given by AddCanvas. It is only valid after
        /// CreateDragObject has run.
        /// </summary>
        Transform CanvasTransform()
        {
            return dragging_object_.transform.parent;
        }

        public void DestoryDraggingObject()
        {
            if ( dragging_object_ != null )
            {
                Destroy( dragging_object_ );
                dragging_object_ = null;
                // Vector4.one converts to opaque white, which undoes the 0.6 dimming from
                // CreateDragObject.
                gameObject.GetComponent<Image>().color = Vector4.one;
            }
        }

        public virtual void OnBeginDrag( PointerEventData pointerEventData )
        {
            if (!Use) return;

            CreateDragObject();

            // Only ScreenSpaceCamera and WorldSpace are handled. In any other render mode the copy
            // stays where AddCanvas placed it.
            Canvas canvas = CanvasTransform().GetComponent<Canvas>();
            switch( canvas.renderMode )
            {
                case RenderMode.ScreenSpaceCamera:
                    Vector2 pos = Vector2.zero;
                    // Converts the screen point to a point local to the canvas rect, using the
                    // canvas camera. The position is left unchanged if the conversion fails.
                    if( RectTransformUtility.ScreenPointToLocalPointInRectangle( CanvasTransform() as RectTransform, pointerEventData.position, canvas.worldCamera, out pos ) )
                    {
                        dragging_object_.transform.localPosition = pos;
                    }
                    break;
                case RenderMode.WorldSpace:
                    Vector3 world_position = Vector3.zero;
                    // In world space the copy is placed on the canvas plane at the world point
                    // under the pointer.
                    if( RectTransformUtility.ScreenPointToWorldPointInRectangle( CanvasTransform() as RectTransform, pointerEventData.position, canvas.worldCamera, out world_position ) )
                    {
                        dragging_object_.transform.position = world_position;
                    }
                    break;
            }
        }

        //ドラッグ中
        public void OnDrag( PointerEventData pointerEventData )
        {
            if (!Use) return;

            Canvas canvas = CanvasTransform().GetComponent<Canvas>();
            switch( canvas.renderMode )
            {
                case RenderMode.ScreenSpaceCamera:
                    Vector2 pos = Vector2.zero;
                    if( RectTransformUtility.ScreenPointToLocalPointInRectangle( CanvasTransform() as RectTransform, pointerEventData.position, canvas.worldCamera, out pos ) )
                    {
                        dragging_object_.transform.localPosition = pos;
                    }
                    break;
                case RenderMode.WorldSpace:
                    Vector3 world_position = Vector3.zero;
                    if( RectTransformUtility.ScreenPointToWorldPointInRectangle( CanvasTransform() as RectTransform, pointerEventData.position, canvas.worldCamera, out world_position ) )
                    {
                        dragging_object_.transform.position = world_position;
                    }
                    break;
            }
        }

        //ドラッグ終了
        public virtual void OnEndDrag( PointerEventData pointerEventData ) 
        {
            gameObject.GetComponent<Image>().color = Vector4.one;

            // pointerDrag is the object being dragged, which is this one. If it is also a drop
            // slot, its thumbnail colour is restored from any preview dimming.
            DropComponent drop_component = pointerEventData.pointerDrag.GetComponent<DropComponent>();

            if ( drop_component != null )
            {
                drop_component.thumbnail_.color = Vector4.one;
            }

            // The copy can be null here, because OnBeginDrag returns before creating it when Use
            // is false.
            if ( dragging_object_!= null )
            {   
                Destroy( dragging_object_ );
                dragging_object_ = null;
            }
        }

        void CreateDragObject()
        {
            // A new copy is created for each drag.
            dragging_object_ = new GameObject("Dragging Object");
            dragging_object_.AddComponent<RectTransform>();
            // AddCanvas is invoked without a null check, so it must be assigned before any drag
            // starts.
            AddCanvas.Invoke(dragging_object_);
            // Last sibling is drawn on top of everything else under the same parent.
            dragging_object_.transform.SetAsLastSibling();
            dragging_object_.transform.localScale = Vector3.one;

            CanvasGroup cg = dragging_object_.AddComponent<CanvasGroup>();
            // The copy must not block raycasts. Otherwise the pointer would hit the copy itself,
            // and OnDrop would never reach the DropComponent beneath it.
            cg.blocksRaycasts = false;

            Image image = dragging_object_.AddComponent<Image>();
            // PositionAsUV1 writes each vertex's position into UV1, for materials that read it.
            dragging_object_.AddComponent<PositionAsUV1>();

            image.sprite = thumbnail_.sprite;
            // The copy takes the sprite and size of the thumbnail; colour and material follow
            // below.
            image.rectTransform.sizeDelta = thumbnail_.rectTransform.sizeDelta;

            image.color = thumbnail_.color;
            image.material = thumbnail_.material;

            //ドラッグされている場合は若干透明にしておく
            gameObject.GetComponent<Image>().color = Vector4.one * 0.6f;
        }
    }
}
