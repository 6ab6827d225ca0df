/*
 * Lists notices. SetUp finds the List child once, then clones one cell per notice from the
 * template, subscribes to each cell's selection and stacks the cells downward. Show hides the
 * detail view and the template and shows the list; Hide hides the list and raises OnHid. The close
 * button does nothing while the detail view is visible, and OnDestroy unsubscribes from the cells.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using SELLEVIK.Chopin.Graphic;
using UnityEngine.UI;


namespace SELLEVIK.Chopin
{
	/// <summary>お知らせのリスト表記</summary>
	public class CpInformationList : ICpUIBase
	{
		private GameObject list_go_;				// リストのルート
		[SerializeField]
		private CpInformationCell	cell_base_;			// セルのベース
		[SerializeField]
		private GameObject	anchor_container_;			// セルを配置するコンテナ
		[SerializeField]
		private Button	close_btn_;

		[SerializeField]
		private CpInformationDetail detail_view;

		private InformationData[] list_data_;
		private List<CpInformationCell> cells;
		/// <summary>
		/// Gap added below every row.
		/// </summary>
		private float margine = 10f;

		public event Action<ICpUIBase> OnShowed;		//アニメーション表示後に呼ばれる
		public event Action<ICpUIBase> OnHid;		//Hidアニメーション後に呼ばれる

		public bool IsVisible {
			get { return list_go_.activeSelf; }
		}

		public void SetUp(InformationData[] list_data)
		{
			list_data_ = list_data;

			if(list_go_ == null) {
				// Found by child name under this object and cached, so later calls skip the
				// lookup.
				list_go_ = base.transform.FindChild("List").gameObject;
			}
			cells = new List<CpInformationCell>();	
			GameObject go;
			CpInformationCell cell = null;
			float margine_h = 0;
			
			foreach(var data in list_data_) {
				go = Instantiate(cell_base_.gameObject);
				go.SetActive(true);
				go.transform.parent = anchor_container_.transform;
				
				cell = go.GetComponent<CpInformationCell>();
				cell.SetUp(data);
				cell.SelectedEvent += SelectedCell;
				cells.Add(cell);
				
				// Each row goes at the running total of heights plus margins. Since
				// CpInformationCell reports Height 0, rows land at 0, -10, -20 and so on.
				go.transform.localPosition = new Vector3(0, -margine_h, 0);
				
				margine_h += cell.Height + margine;
			}
		}
		
		public void Show()
		{
			detail_view.gameObject.SetActive(false);
			cell_base_.gameObject.SetActive(false);
			list_go_.SetActive(true);
			CompleteShowTween();
		}
		
		private void CompleteShowTween()
		{
			if ( OnShowed != null )
			{
				OnShowed(this);
			}
		}
		
		public void Hide()
		{
			CompleteHideTween();
		}
		
		private void CompleteHideTween()
		{
			list_go_.SetActive(false);
			CompleteHide();
			
			if ( OnHid != null )
			{
				OnHid(this);
			}
		}

		private void CompleteHide()
		{
		}

		private void Awake()
		{
		}

		private void Start()
		{
		}

		private void Update()
		{
		}


		/// <summary>セルがクリックされた場合のイベントハンドラ</summary>
		private void SelectedCell(InformationData data)
		{
		}


		/// <summary>閉じるボタンタップ</summary>
		private void OnClickClose()
		{
			// Closing is ignored while the detail view is showing.
			if(detail_view.IsVisible) {
				return;
			}
			
			Hide();
		}

		private void OnDestroy()
		{
			foreach(var cell in cells) {
				cell.SelectedEvent -= SelectedCell;
			}
			cells = null;
		}
	}
}
