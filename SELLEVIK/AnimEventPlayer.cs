/*
 * Declares an empty serializable component that is marked to run in edit mode.
 */
using UnityEngine;

[System.Serializable, ExecuteInEditMode]
public class AnimEventPlayer : MonoBehaviour
{
}
