/*
 * Shows one closet entry in the popup list and reports taps on it. Awake binds the text and icon
 * references and adds a click listener to the Button on the same transform, which passes the
 * stored ID to Callback. Setup stores the ID and fills the texts. When no main job is set, it
 * shows placeholder strings from CpClosetInfo, centred and gray, instead of the job name and
 * power. SetJobIcon sets the icon separately from the texts.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin;

namespace SELLEVIK.Chopin
{
/*
 * クローゼットの ポップアップ画面で各クローゼットのセルを管理するコンポーネント
 * */
public class ClosetPopupCell : MonoBehaviour
{

	public class Component : ITransformToClassBinder
	{
		public Text set_name;
		public Text job_name;
		public Image job_icon;
		public Text totalpower_txt;
	}

	/** 対象のリソース */
	Component component_ = new Component ();

	/** ボタン */
	Button button_;

	/** CallBack */
	public  Action<int>Callback;

	/** ID */
	public int ID
	{
		// Assigned by Setup and read at click time, so a tap reports the ID from the latest Setup.
		get;set;
	}

	/**
	 * 起動
	 */
	void Awake()
	{
		this.Bind(component_, this.transform);

		// The cell's own GameObject must carry a Button, because the listener is attached to it.
		button_ = this.transform.GetComponent<Button>();
		// The lambda reads Callback and ID only when clicked, so both can be assigned after Awake;
		// with Callback null a click does nothing.
		button_.onClick.AddListener(()=>{ 
			if(Callback!=null){
				Callback(ID);
			}
		});
	}


	/**
	 * 値をセットする
	 */
	public void Setup(int mainjob_id ,int id,string set_name,string job_name,string totalpower)
	{
		this.ID = id;
		// For example, mainjob_id 0 keeps the set name but shows the "none" placeholders for job
		// and power.
		if(mainjob_id>0){
			component_.set_name.text = set_name;
			component_.job_name.text = job_name;
			component_.totalpower_txt.text = totalpower;
			// Both branches set alignment and colour every time, so a reused cell never keeps the
			// other branch's style.
			component_.job_name.alignment = TextAnchor.MiddleLeft;
			component_.totalpower_txt.alignment = TextAnchor.MiddleRight;
			component_.set_name.color = Color.black;
			component_.job_name.color = Color.white;
			component_.totalpower_txt.color = Color.white;
		}else{
			component_.set_name.text = set_name;
			// Placeholders replace the passed job_name and totalpower, which are ignored in this
			// branch.
			component_.job_name.text = CpClosetInfo.StrJobNameNone;
			component_.totalpower_txt.text = CpClosetInfo.StrTotalValueNone;
			component_.job_name.alignment = TextAnchor.MiddleCenter;
			component_.totalpower_txt.alignment = TextAnchor.MiddleCenter;
			component_.set_name.color = Color.black;
			component_.job_name.color = Color.gray;
			component_.totalpower_txt.color = Color.gray;
		}
	}

	/**
     * ジョブアイコンのSpriteをセットする
	 */
	public void SetJobIcon(Sprite sprite)
	{
		component_.job_icon.sprite = sprite;
	}
}
}
