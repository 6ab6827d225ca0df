/*
 * Draws an on-screen button and, when it is pressed, loads uri_ into the Image on the same
 * GameObject. Start finds the sprite and resource managers in the scene and gets the Image. OnGUI
 * then either requests a Material from the resource manager, which answers through the
 * ICpResourceEventListener methods, or requests sprites from the sprite manager using lambdas.
 * Start must have run before the button is pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using SELLEVIK.Chopin.Graphic;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// スプライトインポート対応スクリプト<br />
    /// refPath以下のアセットを読み込んで行く
    /// </summary>
    public class LoadSpriteSupporter : MonoBehaviour, ICpResourceEventListener
    {
        CpResourceManager resource_manager_;
        CpSpriteManager sprite_manager_ ;

        public bool is_material_ = false;

        /// <summary>インポートパス</summary>
        public string uri_ = string.Empty;

        /// <summary> 使用されるイメージ </summary>
        Image img_;

        // Use this for initialization
        void Start()
        {
            // FindObjectOfType returns null when no such manager is in the scene, and pressing the
            // button would then throw.
            sprite_manager_ = FindObjectOfType<CpSpriteManager>();
            resource_manager_ = FindObjectOfType<CpResourceManager>();
            img_ = GetComponent<Image>();
        }

        /// <summary>
        /// スプライト読み込み終了時のデリゲート
        /// </summary>
        /// <param name="sprite_list"></param>
        void OnSpriteLoadSuccess(Sprite[] sprite_list)
        {
            // Uses only the first sprite; an empty array leaves the image unchanged.
            if (sprite_list.Length > 0)
                img_.sprite = sprite_list[0];
            return;
        }

        /// <summary>
        /// スプライト読み込みエラー時のデリゲート
        /// </summary>
        /// <param name="uri"></param>
        void OnSpriteLoadFailed(string uri)
        {
            return;
        }

        void OnGUI()
        {
            int button_pos_y = 100;
            int button_pos_x = 5;
            int button_width = 100;
            int button_height = 50;
            // The += advances y before it is used, so the button is drawn at y 150, not 100.
            if (GUI.Button(new Rect(button_pos_x, button_pos_y += button_height, button_width, button_height), "読み込み"))
            {
                if (is_material_)
                {
                    resource_manager_.LoadAsync<Material>(uri_, null, this);
                    return;
                }

                sprite_manager_.Load(uri_, null, success => OnSpriteLoadSuccess(success.LoadedSpriteList), failed => OnSpriteLoadFailed(failed.URI));
            }
        }

        public void OnResourceLoadSuccess(object resource, object user_data)
        {
            img_.ChangeImage(resource as Material);
        }

        public void OnResourceLoadFailed(string uri, object user_data)
        {
        }
    }
}
