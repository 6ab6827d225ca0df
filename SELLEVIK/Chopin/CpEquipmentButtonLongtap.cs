/*
 * Turns a pointer press on this UI object into either a tap or a long-tap call on another
 * component, chosen by reflection. Awake resolves the named component on target_object_ and looks
 * up the two methods by name. Pressing starts a timer coroutine that fires the long-tap method
 * after long_tap_judge_time_ seconds. Releasing stops the timer and fires the tap method only if
 * no long tap occurred and the pointer never left or was cancelled. Both methods receive this
 * button's GameObject as their only argument.
 */
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SELLEVIK.Chopin
{

    /// <summary>
    /// 装備ボタンの長押し押した時のプログラム
    /// ついでに通常のイベントを起こしたい
    /// </summary>
    public class CpEquipmentButtonLongtap : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler, ICancelHandler
	{

		/// <summary>
		/// Seconds the pointer must stay down before the long-tap method fires.
		/// </summary>
		[SerializeField]
		protected float long_tap_judge_time_ = 0.5f;
		/// <summary>
		/// コールする対象コンポーネント
		/// </summary>
		[SerializeField]
        protected GameObject target_object_ = null;

		/// <summary>
		/// 対象コンポーネントのクラス名
		/// </summary>
		[SerializeField]
        protected string target_class_name_ = null;

		/// <summary>
		/// 対象コンポーネントのタップされた時にコールされる関数名
		/// </summary>
		[SerializeField]
        protected string tap_function_name_ = null;

		/// <summary>
		/// 対象コンポーネントのロングタップされた時にコールされる関数名
		/// </summary>
		[SerializeField]
        protected string longtap_function_name_ = null;

        /// <summary>
        /// コールする対象コンポーネント
        /// </summary>
        private Component tap_component_ = null;

        /// <summary>
        /// Either method stays null when no public method with that name exists. The invoke sites
        /// then skip the call.
        /// </summary>
        protected System.Reflection.MethodInfo method_tap_ = null;
        protected System.Reflection.MethodInfo method_longtap_ = null;

		/// <summary>
		/// Set by exit or cancel so that neither a later release nor the timer fires anything.
		/// </summary>
		protected bool is_out_of_area_ = false;
		/// <summary>
		/// Set once the timer fires, so the release that follows does not also fire a tap.
		/// </summary>
		protected bool is_long_tapped_ = false;
		
		public void OnPointerDown(PointerEventData event_data)
		{
			is_out_of_area_ = false;
			is_long_tapped_ = false;
			
			// The coroutine is started by name so that StopCoroutine with the same string can stop
			// it.
			StartCoroutine("LongTapRoutine");
		}

		public void OnPointerUp(PointerEventData event_data)
		{
			StopCoroutine("LongTapRoutine");
			
			// A release after a long tap, or after the pointer left, fires nothing.
			if(!is_long_tapped_ && !is_out_of_area_)
			{
				if( null != method_tap_ )
				{
					method_tap_.Invoke(tap_component_, new object[]{ gameObject });
				}
			}
		}
		
		public void OnPointerExit(PointerEventData event_data)
		{
			is_out_of_area_ = true;
			StopCoroutine("LongTapRoutine");
		}
		
		public void OnCancel(BaseEventData event_data)
		{
			is_out_of_area_ = true;
			
			StopCoroutine("LongTapRoutine");
		}

		protected IEnumerator LongTapRoutine()
		{
			// Waits in scaled game time, so a time scale of 0 keeps it from finishing.
			yield return new WaitForSeconds(long_tap_judge_time_);
			
			if (!is_out_of_area_)
			{
				is_long_tapped_ = true;
                if( null != method_longtap_ )
    			{
                    method_longtap_.Invoke(tap_component_, new object[]{ gameObject });
                }
			}
		}

        protected void Awake()
        {
            // GetComponent by class-name string. target_object_ must carry that component, since
            // GetType is then called on the result.
            tap_component_ = target_object_.GetComponent( target_class_name_ );
            System.Type component_type = tap_component_.GetType();
            // GetMethod needs non-null names and throws if more than one public overload shares
            // the name.
            method_tap_       = component_type.GetMethod( tap_function_name_      );
            method_longtap_   = component_type.GetMethod( longtap_function_name_  );
        }
    }
}
