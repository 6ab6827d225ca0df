/*
 * Area button that shows the area name and either a new badge or a cleared badge, and reports the
 * area when pressed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace SELLEVIK.Chopin
{
	public class FaithAreaIcon : SELLEVIK.Chopin.Graphic.ICpUIBase
	{
		private readonly Components ui_ = new Components();
		private System.Action<WorldAreaTable.WorldAreaData> btn_callback_ = CpChopinGameUtility.DummyFunction;

		public WorldAreaTable.WorldAreaData WorldAreaData { get; private set; }

		void Awake()
		{
			WorldAreaData = new WorldAreaTable.WorldAreaData();
			this.ui_.Bind(transform);
			// Subscribed once in Awake. The lambda reads btn_callback_ and WorldAreaData at click
			// time, so later SetUp calls change what a click reports without subscribing again. A
			// click before SetUp passes an empty data object to CpChopinGameUtility.DummyFunction.
			this.ui_.button.OnClickAsObservable().Subscribe((_) => { this.btn_callback_(WorldAreaData); });
		}

		public void SetUp(WorldAreaTable.WorldAreaData data, bool is_cleared, Action<WorldAreaTable.WorldAreaData> selected_area_action)
		{
			WorldAreaData = data;
			btn_callback_ = selected_area_action;
			ui_.area_name_text.text = WorldAreaData.AreaName;

			ui_.new_icon.gameObject.SetActive(!is_cleared);
			ui_.clear_icon.gameObject.SetActive(is_cleared);
		}

		public override void Open()
		{
			gameObject.SetActive(true);
		}

		public override void Close()
		{
			gameObject.SetActive(false);
		}

		private class Components : ITransformToClassBinder
		{
			public Button button;
			public Transform clear_icon;
			public Transform new_icon;
			public Text area_name_text;
		}
	}
}
