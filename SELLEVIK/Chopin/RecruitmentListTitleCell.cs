/*
 * Fills in a list title cell from the given values and wires up its button to report the cell's
 * id. Each child component is looked up by name the first time it is needed and cached in a field,
 * so later calls on a reused cell skip the search. If a lookup finds nothing, its field stays
 * null, that part is skipped, and the search is tried again on the next call.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    public class RecruitmentListTitleCell : MonoBehaviour
    {
        public void SetupParamater(
            ContentFinderSceneFsm fsm, 
            int id, 
            string title, 
            int stamina, 
            int num,
            System.Action<int> on_click)
        {
            // The click handler reads id_ when the click happens, so it always reports the id from
            // the most recent call.
            id_ = id;
            // ボタンの取得
            if(button_ == null)
            {
                button_ = transform.GetComponent<Button>();
            }
            // Clearing the listeners first means a cell set up several times fires only one
            // handler per click.
            button_.onClick.RemoveAllListeners();
            button_.onClick.AddListener(() => 
            {
                if(on_click != null)
                {
                    on_click(id_);
                }
            });
            // タイトル表示系
            {
                if(text_title_ == null)
                {
                    // The lookup assigns the field only inside its callbacks, so if the child or
                    // component is missing, the field stays null.
                    transform.TryFind("cfrl2p_lc_title_1_tx1_var", (t) => 
                    {
                        t.TryGetComponent<Text>((c) => 
                        {
                            text_title_ = c;
                        });
                    });
                }
                if(text_title_ != null)
                {
                    text_title_.text = title;
                }
            }

            // スタミナ表示系
            if(stamina_root_ == null)
            {
                transform.TryFind("cfrl2p_listtitle_txbp", (t) => 
                {
                    t.TryGetComponent<Transform>((c) => 
                    {
                        stamina_root_ = c;
                    });
                });
            }
            // The count text is searched for under the stamina root, so the number updates only
            // when that root was found.
            if(stamina_root_ != null)
            {
                // 数字おきかえ
                if(text_stamina_num_ == null)
                {
                    stamina_root_.TryFind("cfrl2p_listtitle_txbp_tx_var", (t) => 
                    {
                        t.TryGetComponent<Text>((c) => 
                        {
                            text_stamina_num_ = c;
                        });
                    });
                }
                if(text_stamina_num_ != null)
                {
                    text_stamina_num_.text = stamina.ToString();
                }
                // ルート表示状態管理
                stamina_root_.gameObject.SetActive(stamina > 0);
            }


            // 集まり中表示系
            if(recruitment_root_ == null)
            {
                transform.TryFind("cfrl2p_listtitle_txno", (t) => 
                {
                    t.TryGetComponent<Transform>((c) => 
                    {
                        recruitment_root_ = c;
                    });
                });
            }
            if(recruitment_root_ != null)
            {
                // 数字おきかえ
                if(text_recruitment_num_ == null)
                {
                    recruitment_root_.TryFind("cfrl2p_listtitle_txno_tx_var", (t) => 
                    {
                        t.TryGetComponent<Text>((c) => 
                        {
                            text_recruitment_num_ = c;
                        });
                    });
                }
                if(text_recruitment_num_ != null)
                {
                    text_recruitment_num_.text = num.ToString();
                }
                // ルート表示状態管理
                recruitment_root_.gameObject.SetActive(num >= 0);
            }
        }

        private int id_;
        private	Text 		text_title_;
        private	Button 		button_;
        private	Transform   stamina_root_;
        private	Text 		text_stamina_num_;
        private	Transform	recruitment_root_;    
        private	Text 		text_recruitment_num_;
    }
}
