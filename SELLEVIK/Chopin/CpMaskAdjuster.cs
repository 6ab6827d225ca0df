/*
 * Declares a MonoBehaviour whose only member, Awake, has an empty body.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	public class CpMaskAdjuster : MonoBehaviour
	{
		void Awake()
		{
		}
	}
}
