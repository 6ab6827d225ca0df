using UnityEngine;
using UnityEngine.UI;
using System;


namespace SELLEVIK.Chopin
{
  /// <summary>
  ///  CpCommonPopM01.prefabの扱い
  /// </summary>
  public class CpCommonPopM01Binder : CpStatusPanelBinderBase
  {
    /// <summary>
    /// ButtonOkTextに対するテキストを設定
    /// </summary>
    [CpPrefabVariable("pop_m01txt_btn_ok_txt_var")]
    [SerializeField] [Tooltip("TIPS STRING")]
    private Text text_button_ok_;

    /// <summary>
    /// Titleテキスト
    /// </summary>
    [CpPrefabVariable("pop_m01txt_title_txt_var")]
    [SerializeField] [Tooltip("TIPS STRING")]
    private Text text_title_;

    /// <summary>
    /// Bodyテキスト
    /// </summary>
    [CpPrefabVariable("pop_m01txt_txt_var")]
    [SerializeField] [Tooltip("TIPS STRING")]
    private Text text_body_;

    /// <summary>
    /// ダイアログのタイトルを設定
    /// </summary>
    /// <param name="title">Title.</param>
    public void SetDialogTitle(string title)
    {
      text_title_.text = (title);
    }

    /// <summary>
    /// ダイアログのボディを設定
    /// </summary>
    /// <param name="str_body">String body.</param>
    public void SetDialogBody(string str_body)
    {
      text_body_.text = (str_body);
    }

    /// <summary>
    /// OKボタンの文字列を設定
    /// </summary>
    public void SetOkButtonName(string button_name)
    {
      text_button_ok_.text = (button_name);
    }
  }
}
