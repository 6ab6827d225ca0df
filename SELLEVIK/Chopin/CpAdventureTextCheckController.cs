/*
 * Rewraps a string in the uGUI Text on this GameObject so that a line never begins with a listed
 * closing bracket or punctuation mark. TextCheckInterdiction refills the component one character
 * at a time and measures its width. When a listed mark is the character that overflows, a newline
 * is inserted before the nearest earlier ordinary character. Awake must run first, since it
 * fetches the Text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
    public class CpAdventureTextCheckController : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake from this GameObject; it both measures each partial string and holds the
        /// final result.
        /// </summary>
        Text text_;

        /// <summary>
        /// テキストの横幅
        /// </summary>
        [SerializeField] private float TEXT_RECT_W = 720;

        /// <summary>
        /// フォントのサイズ
        /// </summary>
        [SerializeField] private float FONT_SIZE = 30;

        // 禁則文字
        string str_kinsoku = ",)]｝、〕〉》」』】〙〗〟’”｠»・:;/。.?!‼⁇⁈⁉：；？／";

        void Awake()
        {
            if (text_ == null)
            {
                text_ = this.gameObject.GetComponent<Text>();
            }
        }

        void Start()
        {

        }

        void Update()
        {
        }

        /// <summary>
        /// Replaces the component's displayed text as a side effect and returns it, which is str
        /// plus one inserted newline for each break made.
        /// </summary>
        public string TextCheckInterdiction(string str)
        {
            text_.text = string.Empty;
            // Counts the newlines inserted so far, because each one shifts positions in text_.text
            // one place ahead of the same positions in str.
            int forwardCount = 0;

            // 一文字ずつ判定
            for (int i = 0; i < str.Length; ++i)
            {
                // 一文字追加
                text_.text += str[i];

                // 一文字追加したテキストの横幅を取得
                float w = text_.preferredWidth;

                // 横幅がテキスト幅を超えていた場合
                if (w > TEXT_RECT_W && w < TEXT_RECT_W + FONT_SIZE)
                {
                    // 禁則文字と比較
                    foreach (char k in str_kinsoku)
                    {
                        if (str[i] == k)
                        {
                            // 一つ戻る
                            int revers = (i) - 1;

                            // １文字ずつ見て行く
                            while(revers > 0)
                            {
                                // 禁則文字判定
                                bool b = true;
                                foreach (char j in str_kinsoku)
                                {
                                    if (str[revers] == j)
                                    {
                                        b = false;
                                        break;
                                    }
                                }

                                // 違う文字の場合Loopを抜ける
                                if(b)
                                {
                                    break;
                                }
                                
                                --revers;
                            }

                            // 前回までの改行分を文字列に足す
                            revers += forwardCount;
                            ++forwardCount;

                            // 指定の場所に改行を入れて上から二つ目に文字列を入れる。
                            string prev = text_.text.Substring(0, revers) + "\n";
                            // For example, take str "あい。" where "。" overflows at i = 2 and no
                            // break came before. revers becomes 1, so the text becomes "あ\nい。" and
                            // "い" carries "。" onto the new line.
                            text_.text = prev + text_.text.Substring(revers);

                            break;
                        }
                    }
                }
            }
            return text_.text;
        }

    }
}
