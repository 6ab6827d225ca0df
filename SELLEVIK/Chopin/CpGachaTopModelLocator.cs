/*
 * Places a character model under this object, turns it 180 degrees about Y, and scales it by
 * tribe: 200 for ORIGIN, 300 for COSSET and 250 otherwise. PlayRotate looks up the Animator once
 * and restarts its Rotate state from the start on layer 0.
 */
using UnityEngine;

namespace SELLEVIK.Chopin
{
    public class CpGachaTopModelLocator : CpApplicationUIBase
	{
		Animator animator_;

		public void SetModel(CpCharacterModelBuilder model)
		{
			if (transform != null)
			{
				model.Character.transform.SetParent(transform);
				model.Character.transform.localPosition = Vector3.zero;
				model.Character.transform.localRotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
				if (model.AvatarInfo.Tribe == (int)EnumDefine.TRIBE.ORIGIN)
				{
                    model.Character.transform.localScale = new Vector3(200f, 200f, 200f);
				} else if (model.AvatarInfo.Tribe == (int)EnumDefine.TRIBE.COSSET) {
					model.Character.transform.localScale = new Vector3(300f, 300f, 300f);
				} else {
					model.Character.transform.localScale = new Vector3(250f, 250f, 250f);
				}
			}
		}

		public void PlayRotate()
		{
			if (animator_ == null)
			{
				animator_ = GetComponent<Animator>();
			}
			if (animator_ != null)
			{
				animator_.Play("Rotate", 0, 0f);
			}
		}

		public void Closed()
		{
			SetActive(false);
		}
	}
}
