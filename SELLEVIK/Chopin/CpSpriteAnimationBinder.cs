/*
 * A MonoBehaviour with no fields or methods.
 */
using UnityEngine;

namespace SELLEVIK.Chopin
{
	public class CpSpriteAnimationBinder : MonoBehaviour
	{
	}
}
