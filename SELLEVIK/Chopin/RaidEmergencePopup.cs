/*
 * Binds the warning prefab's child objects into Component, wires the left and right buttons to the
 * given actions, and shows the level as up to four digit images. Open and Close only set animator
 * triggers, so the caller learns about completion through the animator, not through this class.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
	public class RaidEmergencePopup
	{
		public class Component : ITransformToClassBinder
		{
			public Animator animator;
			public Image hnm_banner;

			// [image] 8 4 2 1
			// sample : 8428
			public Image tximg_th;
			public Image tximg_h;
			public Image tximg_t;
			public Image tximg_o;

			public Button btn_right;	// 右側のボタン
			public Text btn_right_text;
			public Button btn_left;		// 左側のボタン
			public Text btn_left_text;
		}
		private Component component_ = new Component ();

		public RaidEmergencePopup (Transform target, CpSceneBaseFsm scene, int lv, Sprite banner, Action on_click_left, Action on_click_right)
		{
			UnityExtensionMethod.Bind(component_, target);

			// The images are ordered from ones to thousands, so arc[0] receives the lowest digit.
			var arc = new Image[]{ component_.tximg_o, component_.tximg_t, component_.tximg_h, component_.tximg_th};

			component_.animator = target.GetComponent<Animator> ();

			component_.hnm_banner.sprite = banner;

			// Null actions are filtered out, and the subscriptions are disposed together with the
			// target GameObject.
			component_.btn_left.OnClickAsObservable ().Where (_ => on_click_left != null).Subscribe(_ => on_click_left()).AddTo(target.gameObject);
			component_.btn_right.OnClickAsObservable ().Where (_ => on_click_right != null).Subscribe(_ => on_click_right()).AddTo(target.gameObject);

			component_.btn_left_text.text = TextTablePeer.GetText (TextTablePeer.KEY.RAID_EMERGENCE_CANCEL);
			component_.btn_right_text.text = TextTablePeer.GetText (TextTablePeer.KEY.RAID_EMERGENCE_OK);

			// All digit images start hidden, so only the digits the level actually has are shown.
			for (var i = 0; i < arc.Length; i++) 
			{
				arc [i].gameObject.SetActive (false);
			}

			// Peels off digits from the lowest up; for example, lv 8428 gives 8, 2, 4, 8 into o,
			// t, h, th. A level of 0 or below leaves every digit hidden.
			var	src_lv = lv;
			var j = 0;
			while (0 < src_lv) {
				arc[j].sprite = scene.GetSpriteManager ().GetSprite (String.Format ("no_{0}", src_lv % 10));
				arc [j].gameObject.SetActive (true);
				src_lv /= 10;
				++j;
			}
		}

		~RaidEmergencePopup(){}

		public  void Open ()
		{
			component_.animator.SetTrigger ("open");
		}

		public  void Close ()
		{
			component_.animator.SetTrigger ("close");
		}
	}
}
