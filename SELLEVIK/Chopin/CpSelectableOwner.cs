/*
 * Forwards pointer events from one owner to a list of CpSelectableSlave components so that several
 * graphics react together, and gates them all with one interactable_ flag. SetEnable stores that
 * flag, recolours every slave as enabled or disabled, and mirrors the state onto an optional
 * Button.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;

namespace SELLEVIK.Chopin
{
    public class CpSelectableOwner : MonoBehaviour
    {
        [SerializeField]
        protected Button button_;

        [SerializeField]
        protected List<CpSelectableSlave> list_slave_;

        protected bool interactable_ = true;
          
        public void OnPointerDown()
        {
            // While disabled, press, release and exit are all ignored, so the slaves keep the
            // colour SetEnable gave them.
            if (!interactable_)
            {
                return;
            }

            foreach (CpSelectableSlave slave in list_slave_)
            {
                slave.OnPointerDown();
            }
        }

        public void OnPointerUp()
        {
            if (!interactable_)
            {
                return;
            }

            foreach(CpSelectableSlave slave in list_slave_)
            {
                slave.OnPointerUp();
            }
        }

        public void OnPointerExit()
        {
            if (!interactable_)
            {
                return;
            }

            foreach (CpSelectableSlave slave in list_slave_)
            {
                slave.OnPointerExit();
            }
        }

        public void SetEnable(bool state)
        {
            // The assignment stores state and the branch tests the stored value, so the flag is
            // updated before the slaves are recoloured.
            if (interactable_ = state)
            {
                foreach (CpSelectableSlave slave in list_slave_)
                {
                    slave.Enabled();
                }
            }
            else
            {
                foreach (CpSelectableSlave slave in list_slave_)
                {
                    slave.Disabled();
                }
            }
            // The button is optional; when one is assigned, its interactable follows the same
            // state.
            if (null != button_)
            {
                button_.interactable = state;
            }
        }

        /// <summary>
        /// すべてのセレクタブルを非選択状態にする。主にスクロールビューが動くときに利用
        /// </summary>
        public void DeselectSelectables()
        {
            // Unlike the pointer handlers, this ignores interactable_ and sends each slave the
            // same call as a pointer exit.
            foreach (CpSelectableSlave slave in list_slave_)
            {
                slave.OnPointerExit();
            }
        }

    }

}
