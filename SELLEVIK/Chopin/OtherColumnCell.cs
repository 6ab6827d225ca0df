/*
 * One selectable tile that shows a CpOtherInfo's title, badge and optional thumbnail, and
 * publishes that info through OnSelectedCell when its button is clicked. SetUp must give it an
 * owner before Show is called, because Show loads the thumbnail through that owner.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UniRx;
using UniRx.Triggers;
using System;

namespace SELLEVIK.Chopin
{
    public class OtherColumnCell : MonoBehaviour {

        public static string kPrefabPath = "UI/Other/OtherColumnCell";

        //UI
        private class Components : ITransformToClassBinder
        {
            public Button button;
            public Image thumb_image;
            public Text label_text;
            public Transform badge;
        };
        private readonly Components ui_ = new Components();

        /// <summary>
        /// セルが選択されたときに通知するイベント.
        /// </summary>
        public Subject<CpOtherInfo> OnSelectedCell { get; private set; }

        /// <summary>
        /// セルに登録された雑魚情報.
        /// </summary>
        public CpOtherInfo OtherInfo { get; private set; }

        CpApplicationUIBase owner_ = null;

        // Use this for initialization
        void Awake () {

            OnSelectedCell = new Subject<CpOtherInfo>();    // テーブルの行セルがクリック以外でも通知があるのでScrollRectRecycleCellBaseのクラスに作る事が不可能.
            // The default info has Index 0, which IsValid rejects, so clicks on a cell that has
            // not been shown yet are ignored.
            OtherInfo = new CpOtherInfo();

            ui_.Bind(this.transform);

            // A Button found on this object itself becomes the click source.
            this.transform.TryGetComponent<Button>(button =>
            {
                ui_.button = button;
            });

            ui_.button.OnClickAsObservable().
               Where(_ => OtherInfo.IsValid()).
               Subscribe(_ =>
               {
                   OnSelectedCell.OnNext(OtherInfo);
               });

        
            // Completing the subject on destroy signals the end to the row cell that subscribed to
            // it.
            this.OnDestroyAsObservable().Subscribe(_ =>
            {
                OnSelectedCell.OnCompleted();
            });
        }

        /// <summary>
        /// セットアップ.
        /// </summary>
        public void SetUp(CpApplicationUIBase owner)
        {
            owner_ = owner;
        }

        /// <summary>
        /// 雑魚を表示.
        /// </summary>
        /// <param name="other_info"> 雑魚情報 </param>
        public void Show(CpOtherInfo other_info)
        {
            OtherInfo = other_info;
            ui_.label_text.text = OtherInfo.Title;
            ActiveBadge(OtherInfo.Badge);

            if (string.IsNullOrEmpty(OtherInfo.SpriteName) == false)
            {
                ui_.thumb_image.gameObject.SetActive(true);
                // The callback uses only the first sprite returned; an empty array leaves the
                // image's current sprite unchanged.
                owner_.LoadSprite(OtherInfo.SpriteName, (sprites) =>
                {
                    if (sprites.Length > 0) { ui_.thumb_image.sprite = sprites[0]; }
                });
            }
            else
            {
                // An empty or null SpriteName hides the thumbnail instead of loading anything.
                ui_.thumb_image.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// バッチの表示、非表示.
        /// </summary>
        public void ActiveBadge(bool active)
        {
            ui_.badge.gameObject.SetActive(active);
        }
    }
}
