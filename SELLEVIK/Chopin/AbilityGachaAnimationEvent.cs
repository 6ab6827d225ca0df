/*
 * Forwards sound-effect requests to the scene set beforehand; requests made before that are
 * dropped.
 */
using UnityEngine;
namespace SELLEVIK.Chopin
{
public class AbilityGachaAnimationEvent : MonoBehaviour 
{
	CpSceneBaseFsm scene_;

	public void SetSceneBase(CpSceneBaseFsm scene)
	{
		scene_ = scene;
	}

	public void PlaySE(string se)
	{
		if( scene_ != null)
			scene_.PlaySE(se);
	}
}
}
