/*
 * Wires the closet popup's close and help buttons to caller callbacks, hides whichever button has
 * no callback, and controls scrolling and tabs. Awake fills component_ from this transform, and
 * Setup, SetupChangeTab and EnableScrollRect all rely on those references, so they must run after
 * Awake. Setup leaves the scroll view disabled, and it stays off until EnableScrollRect(true) is
 * called. The ScrollView and Cell properties expose the bound references to other code.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using SELLEVIK.Chopin;
using UniRx;

namespace SELLEVIK.Chopin
{
/*
 *
 * クローゼットの ポップアップ画面を管理するコンポーネント
 * 
 * */
public class ClosetPopup : CpApplicationPopupUIBase {

    /// <summary>
    /// Holds the popup's UI references, which Bind fills from the transform hierarchy in Awake.
    /// </summary>
    public class Component : ITransformToClassBinder
    {
        public CpTab tab_container;
        public Button close_btn;
        public Transform Cell;
        public ScrollRect ScrollView;
		public Button help_btn;
    }
    /// <summary>
    /// Created at field initialisation so Bind in Awake always has an instance to fill.
    /// </summary>
    Component component_ = new Component ();

    public ScrollRect ScrollView { get { return component_.ScrollView; } }
    public Transform Cell { get { return component_.Cell; } }

    void Awake() {
        // Must run before Setup; otherwise the button and scroll references are still unset.
        this.Bind(component_, this.transform);
    }

    public void Setup(System.Action cancell_callback, System.Action help_callback) {

        if (cancell_callback != null)
        {
            // First() makes the cancel callback fire on the first click only, and AddTo disposes
            // the subscription when this GameObject is destroyed.
            component_.close_btn.onClick.AsObservable()
              .First()
              .Subscribe(l_ =>
              {
                  cancell_callback();
              }).AddTo(gameObject);
        }
        else
        {
            //消しとく
            component_.close_btn.gameObject.SetActive(false);
        }


        // A null help callback hides the help button instead of leaving a button that does
        // nothing.
        if (help_callback != null)
        {
            // Unlike the close button, help has no First(), so the callback runs on every click.
            component_.help_btn.onClick.AsObservable()
            .Subscribe(l_ =>
            {
                //ポップアップ見る
                help_callback();
            }).AddTo(gameObject);
        }
        else
        {
            //消しとく
            component_.help_btn.gameObject.SetActive(false);
        }

        //ScrollView消しとく
        ScrollView.enabled = false;

    }

    /// <summary>
    /// タブを設定する
    /// </summary>
    /// <param name="cancell_callback"></param>
    /// <param name="current_tab_index"></param>
    public void SetupChangeTab(Action<int,GameObject> cancell_callback,int current_tab_index)
    {
        // Unity's object truth test skips tab setup when no tab container was bound or it has been
        // destroyed.
        if(component_.tab_container)
        {
            component_.tab_container.Setup(cancell_callback,current_tab_index);
        }
    }

    /// <summary>
    /// スクロールビュー
    /// </summary>
    /// <param name="show"></param>
    public void EnableScrollRect(bool show)
    {
        // Passing true re-enables the scrolling that Setup switched off.
        ScrollView.enabled = show;
    }
}
}
