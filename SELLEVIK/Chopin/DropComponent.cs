/*
 * Acts as a slot that previews, accepts and swaps the thumbnail of a DragComponent dropped on it.
 * The dragged object must carry both a DragComponent and a DropComponent, because the handlers
 * read both from pointerDrag. Entering shows a 60% preview using the dragged material, and exiting
 * restores now_material_. A drop exchanges sprite and material between the two slots and reports
 * (source Index, target Index) through OnDropEvent. Releasing the pointer runs the stored
 * OnCancelEvent once, then resets it to the dummy.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;

namespace SELLEVIK.Chopin 
{
    public class DropComponent : MonoBehaviour,   
        IDropHandler,               // オブジェクトがドロップされた
        IPointerEnterHandler,       // カーソルがオブジェクト上に入った
        IPointerExitHandler,        // カーソルがオブジェクト上から出た
        IPointerUpHandler           // カーソルがオブジェクト上でボタンを離した
    {
        /// <summary>
        /// This is the index passed as the second argument of OnDropEvent on a drop, or as the
        /// first when this slot is the source.
        /// </summary>
        public int Index { get; set; } // 自身のIndex
        public Image thumbnail_;
        /// <summary>
        /// The material currently committed to the slot. When it is null, exiting the slot makes
        /// the thumbnail fully transparent.
        /// </summary>
        public Material now_material_;

        // ドロップ成功時に実行
        public Action<int, int> OnDropEvent;

        /// <summary>
        /// Starts as a no-op so Cancel can always call it without a null check.
        /// </summary>
        public Action OnCancelEvent = CpChopinGameUtility.DummyFunction;

        public void OnPointerEnter( PointerEventData pointerEventData )
        {
            if( pointerEventData.pointerDrag == null ) return;

            DragComponent drag_component = pointerEventData.pointerDrag.GetComponent<DragComponent>();
            DropComponent drop_component = pointerEventData.pointerDrag.GetComponent<DropComponent>();
            if( drag_component.Use )
            {
                thumbnail_.material = drag_component.thumbnail_.material;
                thumbnail_.color = Vector4.one * 0.6f;
                thumbnail_.gameObject.SetActive( true );
            }

            // オブジェクトが置けない場合の対処も準備しておく
            drop_component.OnCancelEvent = () =>
                {
                    Reset();
                };
        }

        public void OnPointerUp( PointerEventData pointerEventData )
        {
            if( pointerEventData.pointerDrag == null ) return;

            // Dragしているオブジェクトを取得
            DragComponent drag_component = pointerEventData.pointerDrag.GetComponent<DragComponent>();
            if( drag_component.Use )
            {
                thumbnail_.material = now_material_;
                thumbnail_.color = Vector4.one;
            }

            // Runs the pending cancel handler and then clears it, so each handler fires at most
            // once.
            Cancel();
        }

        public void OnPointerExit( PointerEventData pointerEventData )
        {
            if( pointerEventData.pointerDrag == null ) return;

            // Dragしているオブジェクトを取得
            DragComponent drag_component = pointerEventData.pointerDrag.GetComponent<DragComponent>();
            if( drag_component.Use )
            {
                thumbnail_.material = now_material_;
                // Zero gives a transparent colour, so an empty slot returns to invisible when the
                // pointer leaves it.
                thumbnail_.color = ( now_material_ == null ) ? Vector4.zero : Vector4.one;
            }
        }

        public void OnDrop( PointerEventData pointerEventData )
        {
            DragComponent drag_component = pointerEventData.pointerDrag.GetComponent<DragComponent>();
            DropComponent switchData = pointerEventData.pointerDrag.GetComponent<DropComponent>();

            // The target's old material is saved before it is overwritten, then handed to the
            // source. Example: the target holds A and the source holds B. After the drop, the
            // target's now_material_ is B, and the source's material and now_material_ are A.
            Material material = now_material_;

            if( drag_component.Use )
            {
                // ドロップ先のオブジェクトの情報を書き換え
                thumbnail_.sprite = drag_component.thumbnail_.sprite;
                now_material_ = drag_component.thumbnail_.material;
                // Hides the source's thumbnail object, because its picture has moved to this slot.
                drag_component.thumbnail_.gameObject.SetActive( false );

                // ドラッグ元のオブジェクトを書き換え
                drag_component.thumbnail_.material = material;
                switchData.thumbnail_.material = material;

                switchData.now_material_ = material;

                // スワップを行う
                if( OnDropEvent != null )
                {
                    // Arguments are (source Index, this Index).
                    OnDropEvent( switchData.Index, Index );
                }
            }

            // Full opacity clears the preview dimming whether or not the drop was accepted.
            thumbnail_.color = Vector4.one;
        }

        // メンバ変数の初期化
        public void Reset()
        {
            // Restores the committed material at full opacity. It is used as the cancel action
            // registered in OnPointerEnter.
            thumbnail_.material = now_material_;
            thumbnail_.color = Vector4.one;
        }

        void Cancel()
        {
            OnCancelEvent();
            OnCancelEvent = CpChopinGameUtility.DummyFunction;
        }
    }
}
