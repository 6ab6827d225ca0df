/*
 * Shows a long agreement text in a scroll view by splitting the body at line breaks into chunks
 * and giving each chunk its own clone of body_label_, stacked downward in the scroll content.
 * SetUp builds the chunks, sizes the content to their total height, scrolls to the top and wires
 * the bottom close button to OnClickCloseEvent. Update shows or hides chunks by scroll position,
 * but only while vertex_mode is set and SetUp has run. Open and Close disable the table view's
 * ScrollRect, and CompleteOpenAnimation turns it back on.
 */
using System;
using UnityEngine;
using SELLEVIK.Chopin;
using UnityEngine.UI;
using System.Collections.Generic;

public class CpCommonAgreementPopup : CpApplicationPopupUIBase {
	/// <summary>
	/// タイトルラベル
	/// </summary>
	[SerializeField]
	[Tooltip("タイトルラベル")]
	private Text title_label_ = null;


	/// <summary>
	/// 詳細テキスト
	/// </summary>
	[SerializeField]
	[Tooltip("詳細テキスト")]
	private Text body_label_ = null;

	/// <summary>
	/// 下部の×ボタン
	/// </summary>
	[SerializeField]
	[Tooltip("下部の×ボタン")]
	private Button close_big_btn_ = null;

	/// <summary>
	/// テーブルビューオブジェクト
	/// </summary>
	[SerializeField]
	[Tooltip("テーブルビューオブジェクト")]
	private GameObject table_view = null;

    /// <summary>
    /// Clears the serialized references, the close-event subscribers and both chunk lists before
    /// the base teardown runs.
    /// </summary>
    protected override void OnDestroy() {
        title_label_ = null;
        body_label_ = null;
        close_big_btn_ = null;
        table_view = null;
        OnClickCloseEvent = null;

		texts = null;
		infos = null;
		
        base.OnDestroy();
    }

	/// <summary>
	/// OnClose時に呼ばれるイベント
	/// </summary>
	public event Action OnClickCloseEvent;


	// Use this for initialization
	void Start () {
	}
	
	/// <summary>
	/// Text clones made by SetUp; a repeated SetUp destroys the previous clones before it builds
	/// new ones.
	/// </summary>
	List<Text> texts;

	/// <summary>
	/// Vertical range of each chunk, in the same order as texts; read by Update.
	/// </summary>
	List<TextPosInfo> infos;

	/// <summary>
	/// Lines are appended with a newline, and once the buffer reaches split_length characters it
	/// becomes a chunk without its final newline. With the default of 2000 and three 900-character
	/// lines, the buffer holds 901 characters, then 1802, then 2703, so the chunk is 2702
	/// characters long. Any remainder becomes the last chunk and keeps its trailing newline.
	/// </summary>
	public void SetUp(string title, string body) {
		title_label_.text =  title;
		body_label_.gameObject.SetActive(false);
		if(body.Length >= limit_vertex/3) {
			vertex_mode = true;
		} else {
			vertex_mode = false;
		}
		vertex_mode = false;
		if(texts == null) {
			texts = new List<Text>();
		} else {
			foreach(Text tex in texts) {
				GameObject.Destroy(tex.gameObject);
			}
			texts.Clear();
		}
		if(infos == null) {
			infos = new List<TextPosInfo>();
		} else {
			infos.Clear();
		}
		List<string> param_list = new List<string>();
		string body_push = string.Empty; 
		// Turns CRLF into LF first, so splitting on '\n' leaves no stray '\r' at line ends.
		string[] bodies = body.Replace("\r\n", "\n").Split('\n');
		int i = 0;
		foreach(string b in bodies) {
			body_push += b + "\n";
			if(body_push.Length >= split_length) {
				param_list.Add(body_push.Remove(body_push.Length-1, 1));
				body_push = string.Empty;
			}
			i++;
		}
		if(body_push.Length > 0) {
			param_list.Add(body_push);
			body_push = string.Empty;
		}
		float offset = 0f;
		foreach(string val in param_list) {
			
			// body_label_ was deactivated above and is used only as a template; worldPositionStays
			// false keeps the clone's local layout under the same parent.
			Text tx = GameObject.Instantiate<Text>(body_label_);
			if(!vertex_mode) {
				tx.gameObject.SetActive(true);
			}
			tx.GetComponent<RectTransform>().SetParent(body_label_.transform.parent, false);
			tx.text = val;
			Vector2 pos = tx.GetComponent<RectTransform>().anchoredPosition;
			pos.x = body_label_.GetComponent<RectTransform>().anchoredPosition.x;
			// Each chunk starts where the previous chunk's preferred height ended, so chunks stack
			// downward without gaps.
			pos.y = - offset;
			tx.GetComponent<RectTransform>().anchoredPosition = pos;
			RectTransform rt = tx.GetComponent<RectTransform>();
			TextPosInfo info = new TextPosInfo();
			info.text = tx;
			info.begin_y = offset;
			info.end_y = offset + tx.preferredHeight;
			info.default_scale = rt.localScale;
			infos.Add(info);
			UnityEngine.Vector2 sizedelta =rt.sizeDelta;
			sizedelta.y = tx.preferredHeight;
			rt.sizeDelta = sizedelta;
			texts.Add(tx);
			offset += (float)tx.preferredHeight;
		}
		//スクロールを最上部へ
		scrollrect_ = transform.Find("Content/ScrollView/ScrollRect/Content").GetComponent<RectTransform>();
		
		// The content height becomes the sum of all chunk heights, so the scroll range covers the
		// whole text.
		scrollrect_.sizeDelta = new Vector2(scrollrect_.sizeDelta.x, offset);
		
		// With a centre pivot, rect.y is minus half the viewport height, so a 600-high viewport
		// gives -300 * -2 = 600.
		scroll_height = transform.Find("Content/ScrollView/ScrollRect").GetComponent<RectTransform>().rect.y * (-2);
		
		scrollrect_.anchoredPosition = new Vector2(scrollrect_.anchoredPosition.x, 0);
		
		// Removing listeners before adding keeps OnClose registered only once across repeated
		// SetUp calls.
		close_big_btn_.onClick.RemoveAllListeners();
		close_big_btn_.onClick.AddListener(OnClose);
		setuped = true;
	}

	UnityEngine.RectTransform scrollrect_;

	private bool setuped = false;

	/// <summary>
	/// テキスト自体を中央に配置するかどうか
	/// </summary>
	public void SetCenter(bool center) {
		// Only affects chunks from the latest SetUp and does nothing before the first one.
		if(texts != null) {
			if(center) {
				foreach(Text tex in texts) {
					tex.alignment = TextAnchor.UpperCenter;
				}
			} else {
				foreach(var tex in texts) {
					tex.alignment = TextAnchor.UpperLeft;
				}
			}
		}
	}

	private bool vertex_mode = false;

	/// <summary>
	/// Minimum number of characters collected before a chunk is cut.
	/// </summary>
	[SerializeField]
	private int split_length = 2000;

	/// <summary>
	/// Body length, divided by three, at which culling mode would be chosen.
	/// </summary>
	[SerializeField]
	private int limit_vertex = 30000;
	
	/// <summary>
	/// The visible window runs from the content's y offset to that offset plus scroll_height. At
	/// offset 1000 with height 600, a chunk spanning 0 to 800 is hidden and one spanning 800 to
	/// 1700 is shown.
	/// </summary>
	void Update() {
		if(setuped && vertex_mode) {
			float begin_y = -scrollrect_.anchoredPosition.y;
			float end_y = scrollrect_.anchoredPosition.y + scroll_height;
			foreach(TextPosInfo info in infos) {
				if(info.begin_y > end_y || info.end_y < -begin_y) {
					info.text.gameObject.SetActive(false);
				} else {
					info.text.gameObject.SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// Viewport height measured in SetUp and used as the visible span in Update.
	/// </summary>
	private float scroll_height;


	/// <summary>
	/// Scrolling stays off while the open animation plays and is re-enabled in
	/// CompleteOpenAnimation.
	/// </summary>
	public override void Open()
	{
		table_view.GetComponent<ScrollRect>().enabled = false;
		base.Open();
	}

	public override void CompleteOpenAnimation()
	{
		base.CompleteOpenAnimation();
		table_view.GetComponent<ScrollRect>().enabled = true;
	}

	public override void Close()
	{
		table_view.GetComponent<ScrollRect>().enabled = false;
		base.Close();
	}

	/// <summary>
	/// Invoked by the bottom close button; it only raises the event and leaves closing to the
	/// subscribers.
	/// </summary>
	public void OnClose() {
		if(OnClickCloseEvent != null) {
			OnClickCloseEvent();
		}
	}
}

/// <summary>
/// begin_y and end_y are distances down from the top of the scroll content.
/// </summary>
public class TextPosInfo {
	public Text text;
	public float begin_y;
	public float end_y;
	public Vector3 default_scale;
}
