/*
 * Drives the quest information popup. It shows the dungeon title, description, banner and element
 * icon, lays out two or three bottom buttons, and can show the world and room names. The back,
 * confirm and room select handlers close the popup and then invoke the callback stored through the
 * matching property; the stamp card handler only invokes its callback. Initialize sets up the
 * table view and hides the room box. SetUp with dungeon data starts two sprite loads, and their
 * callbacks fill the banner and the element icon. The element callback reads num_, which is stored
 * before that load starts.
 */
using UnityEngine.UI;
using UnityEngine;
using SELLEVIK.Chopin.Unity5;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// Close, LoadSprite and GetSpriteManager, used below, come from CpApplicationPopupUIBase.
    /// </summary>
    public class CpQuestInfosItem : CpApplicationPopupUIBase
    {
        [UnityEngine.SerializeField]
        private Image qsc3991_win_title_icon_var;
        [UnityEngine.SerializeField]
        private Image qsc3991_win_title_icon_adv_var;
        [UnityEngine.SerializeField]
        private UnityEngine.UI.Text qsc3991_win_title_txt_var;
        [UnityEngine.SerializeField]
        private Image qsc3991_img_var;
        [UnityEngine.SerializeField]
        private UnityEngine.UI.Text qesc3991_txt_var;
        /// <summary>
        /// Table view controller for the quest detail cells, exposed through
        /// QuestInfoTableViewController.
        /// </summary>
        [UnityEngine.SerializeField]
        private CpQuestInfosTableViewController TableView;

        /// <summary>
        /// Button containers that the SetUp methods move sideways; only x is changed and y is kept.
        /// </summary>
        [UnityEngine.SerializeField]
        private RectTransform qsc3991_btn1;
        [UnityEngine.SerializeField]
        private RectTransform qsc3991_btn2;
        [UnityEngine.SerializeField]
        private RectTransform qsc3991_btn3;
        [UnityEngine.SerializeField]
        private UnityEngine.UI.Button qsc3991_bt_btn1;
        [UnityEngine.SerializeField]
        private UnityEngine.UI.Button qsc3991_bt_btn2;
        [UnityEngine.SerializeField]
        private UnityEngine.UI.Button qsc3991_bt_btn3;
        [UnityEngine.SerializeField]
        private UnityEngine.UI.Text qsc3991_btn1_txt;
        [UnityEngine.SerializeField]
        private UnityEngine.UI.Text qsc3991_btn2_txt;
        [UnityEngine.SerializeField]
        private UnityEngine.UI.Text qsc3991_btn3_txt;

        [UnityEngine.SerializeField]
        private UnityEngine.GameObject qesc3991_room_box;
        [UnityEngine.SerializeField]
        private UnityEngine.UI.Text qesc3991_room_txt_var;

        [UnityEngine.SerializeField]
        private UnityEngine.GameObject stamp_buttom_root_;

        /// <summary>
        /// Element number chosen in SetUp and read when the internal sprite load finishes. A second
        /// SetUp before that load completes changes which icon the earlier callback shows.
        /// </summary>
        private int num_ = 0;

        public CpQuestInfosTableViewController QuestInfoTableViewController
        {
            get
            {
                return TableView;
            }
        }


        /// <summary>
        /// The callbacks may stay null; each click handler checks before invoking.
        /// </summary>
        private System.Action on_click_ = null;
        public System.Action OnClick
        {
            get
            {
                return on_click_;
            }
            set
            {
                on_click_ = value;
            }
        }

        private System.Action on_click_back_ = null;
        public System.Action OnClickBack
        {
            get
            {
                return on_click_back_;
            }
            set
            {
                on_click_back_ = value;
            }
        }

        private System.Action on_click_room_select_ = null;
        public System.Action OnClickRoomSelect
        {
            get
            {
                return on_click_room_select_;
            }
            set
            {
                on_click_room_select_ = value;
            }
        }

        private System.Action on_click_stamp_card_ = null;
        public System.Action OnClickStampCard
        {
            get
            {
                return on_click_stamp_card_;
            }
            set
            {
                on_click_stamp_card_ = value;
            }
        }

        public void Initialize()
        {
            // The inner table view is set up before its controller.
            QuestInfoTableViewController.TableView.Setup();
            QuestInfoTableViewController.Setup();

            // The room box stays hidden until SetupRoomAndServerName is called.
            qesc3991_room_box.SetActive( false );
        }

        void Update()
        {
            // The hardware back key, Escape on Android, takes the same path as the back button.
            if ( Input.GetKeyDown( KeyCode.Escape ) )
            {
                OnClickBackBtn();
            }
        }

        /// <summary>
        /// Only the text after the last underscore of room_name is shown. With no underscore,
        /// LastIndexOf returns -1 and the whole name is used.
        /// </summary>
        public void SetupRoomAndServerName( string server_name, string room_name )
        {
            qesc3991_room_box.SetActive( true );

            // For example, a room_name of a_b_12 gives index 3, so 12 is shown.
            int index = room_name.LastIndexOf( "_" );
            qesc3991_room_txt_var.text = string.Format( "ワールド<color=blue>{0}</color>/ルーム<color=blue>{1}</color>", server_name, room_name.Substring( index + 1 ) );
        }

        /// <summary>
        /// ２つベースボタン
        /// </summary>
        /// <param name="left_button_text"></param>
        /// <param name="right_button_text"></param>
        public void SetUp(
            string left_button_text,
            string right_button_text,
            bool toobutton
            )
        {
            qsc3991_btn1_txt.text = left_button_text;
            qsc3991_btn2_txt.text = right_button_text;

            // With two buttons they sit symmetric at ±125. With three, buttons 1 and 2 move to
            // -185 and 0 and button 3 becomes visible.
            if (toobutton)
            {
                qsc3991_btn1.anchoredPosition = new Vector2(-125, qsc3991_btn1.anchoredPosition.y);
                qsc3991_btn2.anchoredPosition = new Vector2(125, qsc3991_btn2.anchoredPosition.y);
                qsc3991_btn3.gameObject.SetActive(false);
            }
            else
            {
                qsc3991_btn1.anchoredPosition = new Vector2(-185, qsc3991_btn1.anchoredPosition.y);
                qsc3991_btn2.anchoredPosition = new Vector2(0, qsc3991_btn2.anchoredPosition.y);
                qsc3991_btn3.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// フレンド選択などの条件を満たしているかしていないかを示す
        /// </summary>
        /// <param name="flg"></param>
        public void SetCondition( bool flg )
        {
            if ( flg )
            {
                //有効
                qsc3991_bt_btn2.interactable = true;
                qsc3991_bt_btn3.interactable = true;
            }
            else
            {
                //無効
                qsc3991_bt_btn2.interactable = false;
                qsc3991_bt_btn3.interactable = false;
            }
        }

        /// <summary>
        /// Sets the button layout itself, so it overrides the layout from SetUp(string, string,
        /// bool). Whichever of the two runs last decides the final layout.
        /// </summary>
        public void SetUp( WorldDungeonTable.WorldDungeonData dungeon_data )
        {
            qsc3991_win_title_txt_var.text = dungeon_data.WorldDungeonName;

            // Escaped "\n" sequences stored in the data are turned into real line breaks.
            string description = dungeon_data.Description.Replace( "\\n", "\n" );
            qesc3991_txt_var.text = description;

            // When a banner name is given, the image is activated in OnSpriteLoadSuccessed, not
            // here.
            if ( dungeon_data.BannerName != string.Empty )
            {
                LoadSprite( dungeon_data.BannerName, OnSpriteLoadSuccessed );
            }
            else
            {
                qsc3991_img_var.gameObject.SetActive( false );
            }

            // Type 3 uses the alternate title icon and the two-button layout. Type 4 hides both
            // title icons. Every other type shows the element icon and three buttons.
            if ( dungeon_data.Type != (int)EnumDefine.QUEST_DUNGEON_TYPE.ADV )
            {
                if ( dungeon_data.Type == 4 )
                {
                    // 究極だけ、属性を表示させない
                    qsc3991_win_title_icon_var.gameObject.SetActive( false );
                    qsc3991_win_title_icon_adv_var.gameObject.SetActive( false );
                }else{
                    qsc3991_win_title_icon_var.gameObject.SetActive( true );
                    qsc3991_win_title_icon_adv_var.gameObject.SetActive( false );
                }
                // num_ is stored before loading so the callback can pick attribute{num_}. Element
                // values outside 0 to 7 fall back to 1.
                string sprite_json_url = "Resources://Sprite/Internal.png";
                num_ = dungeon_data.Element;
                if ( num_ < 0 || num_ > 7 )
                {
                    num_ = 1;
                }
                LoadSprite( sprite_json_url, OnInternalSpriteLoadSuccessed );

                qsc3991_btn1.anchoredPosition = new Vector2( -185, qsc3991_btn1.anchoredPosition.y );
                qsc3991_btn2.anchoredPosition = new Vector2(    0, qsc3991_btn2.anchoredPosition.y );
                qsc3991_btn3.gameObject.SetActive( true );
            }
            else
            {
                qsc3991_win_title_icon_var.gameObject.SetActive( false );
                qsc3991_win_title_icon_adv_var.gameObject.SetActive( true );

                //２つベースボタン
                qsc3991_btn1.anchoredPosition = new Vector2( -125, qsc3991_btn1.anchoredPosition.y );
                qsc3991_btn2.anchoredPosition = new Vector2(  125, qsc3991_btn2.anchoredPosition.y );
                qsc3991_btn3.gameObject.SetActive( false );
            }
        }

        public void ShowStampButton( bool show )
        {
            stamp_buttom_root_.SetActive( show );
        }

        /// <summary>
        /// Activates the banner even when the array is empty, in which case it keeps its previous
        /// sprite.
        /// </summary>
        void OnSpriteLoadSuccessed( Sprite[] sprite )
        {
            qsc3991_img_var.gameObject.SetActive( true );
            if ( sprite.Length > 0 )
            {
                qsc3991_img_var.sprite = sprite[ 0 ];
            }
        }

        void OnInternalSpriteLoadSuccessed( Sprite[] sprite )
        {
            if ( sprite.Length > 0 )
            {
                // The loaded sprite array is only checked for being non-empty; the icon itself
                // comes from the sprite manager by name.
                qsc3991_win_title_icon_var.sprite = GetSpriteManager().GetSprite( string.Format( "attribute{0}", num_ ) );
            }
        }

        public override void CompleteOpenAnimation()
        {
            base.CompleteOpenAnimation();
        }

        /// <summary>
        /// The popup closes before the callback runs, so a callback that opens another popup does
        /// so after this one has closed.
        /// </summary>
        public void OnClickBtn()
        {
            Close();

            if ( on_click_ != null )
            {
                on_click_();
            }
        }

        /// <summary>
        /// Update also calls this when Escape is pressed, so the key closes the popup and runs the
        /// back callback the same way the button does.
        /// </summary>
        public void OnClickBackBtn()
        {
            Close();
            if ( on_click_back_ != null )
            {
                on_click_back_();
            }
        }

        /// <summary>
        /// Uses the same close-then-invoke order as OnClickBtn.
        /// </summary>
        public void OnClickRoomSelectBtn()
        {
            Close();
            if ( on_click_room_select_ != null )
            {
                on_click_room_select_();
            }
        }

        /// <summary>
        /// Unlike the other buttons, this one keeps the popup open.
        /// </summary>
        public void OnClickStampCardBtn()
        {
            if ( on_click_stamp_card_ != null )
            {
                on_click_stamp_card_();
            }
        }
    }
}
