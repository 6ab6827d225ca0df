/*
 * Forwards one alpha value to each listed CpUIPartsAction in list order, so a single call fades a
 * whole group of UI parts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using SELLEVIK.Chopin.Core;


namespace SELLEVIK.Chopin
{
	public class CpUIPartsActionExecuter : MonoBehaviour
	{
		[SerializeField] private List<CpUIPartsAction> list_parts_actions_;

		public void AlphaUpdate( float alpha )
		{
			foreach( var obj in list_parts_actions_ )
			{
				obj.AlphaUpdate( alpha );
			}
		}
	}
}
