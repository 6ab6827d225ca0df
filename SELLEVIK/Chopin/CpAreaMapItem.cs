/*
 * Holds three inspector-assigned references, two map images and a locator object, and exposes each
 * through a read-only property; no code here changes them.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
	//----------------------------------
	//! @brief エリアマップの画像
	public class CpAreaMapItem : Graphic.ICpUIBase
	{
		[ SerializeField ] private Image		qamb_map_1_var	= null;
		[ SerializeField ] private Image		qamb_map_2_var	= null;		
		[ SerializeField ] private GameObject	locator			= null;

        //-- プロパティ
		public Image	AreaMapImageNormal 	{ get { return qamb_map_1_var ; } }
		public Image	AreaMapImageMask	{ get { return qamb_map_2_var ; } }
		public GameObject	Locator			{ get { return locator ; } }
	}
}
