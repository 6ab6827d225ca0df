/*
 * Declares an empty MonoBehaviour component with no fields or behaviour of its own.
 */
using UnityEngine;

namespace SELLEVIK.Chopin {
    public class CpBuildEnviromentDisplay : MonoBehaviour {
    }
}
