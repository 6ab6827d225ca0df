/*
 * Switches between two scene objects: StateA activates objectA_ and deactivates objectB_, and
 * StateB does the reverse.
 */
namespace SELLEVIK.Chopin {
    using UnityEngine;

    public class CpObjectSwitch : MonoBehaviour {
        /// <summary>
        /// Either reference may be left unassigned, and both methods skip a null one while still
        /// setting the other.
        /// </summary>
        [SerializeField]
        private GameObject objectA_ = null;
        [SerializeField]
        private GameObject objectB_ = null;

        public void StateA() {
            if (null != objectA_) {
                objectA_.SetActive(true);
            }
            if (null != objectB_) {
                objectB_.SetActive(false);
            }
        }

        public void StateB() {
            if (null != objectA_) {
                objectA_.SetActive(false);
            }
            if (null != objectB_) {
                objectB_.SetActive(true);
            }
        }
    }
}
