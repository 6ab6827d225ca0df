/*
 * Scene title bar that animates through the Animator base class and shows its text in one Text
 * field, cleared on Awake. A static prefab is loaded once from Resources and cloned on request.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SELLEVIK.Chopin
{
  /// <summary>
  ///   制御クラス
  /// </summary>
  public class CpCommonSceneTitleBinder : CpApplicationAnimatorUIBase
  {
    /// <summary>
    /// タイトルテキスト
    /// </summary>
    [SerializeField] [Tooltip("TIPS STRING")]
    private Text com_txt_var;

    /// <summary>
    /// シーンのタイトルを変更する
    /// </summary>
    public void ChangeSceneTitle(string title_name)
    {
      com_txt_var.text = (title_name);
    }

    /// <summary>
    /// シーンのタイトルを取得
    /// </summary>
    /// <returns>シーンタイトル</returns>
    public string GetSceneTitle()
    {
      // Returns an empty string instead of null when the Text is missing or its text is null or
      // empty.
      if (null != com_txt_var && !string.IsNullOrEmpty(com_txt_var.text))
      {
        return com_txt_var.text;
      }
      return string.Empty;
    }

    /// <summary>
    ///    初期化
    /// </summary>
    void Awake()
    {
      ChangeSceneTitle(string.Empty);
    }

    #region static methods
    /// <summary>
    /// Static cache shared by every instance; Duplicate returns null until LoadPrefab has loaded
    /// it.
    /// </summary>
    private static CpCommonSceneTitleBinder CommonSceneTitlePrefab { get; set; }
    public static string kCommonTitlePrefabPath = "UI/Common/CommonSceneTitle";

    // Duplicate
    public static CpCommonSceneTitleBinder Duplicate()
    {
      if (null == CommonSceneTitlePrefab)
      {
        return null;
      }
      return Instantiate(CommonSceneTitlePrefab);
    }

    // Loads the prefab once
    public static void LoadPrefab()
    {
      if (null != CommonSceneTitlePrefab)
      {
        return;
      }
      // If Resources.Load finds nothing, the cache stays null, so a later LoadPrefab call tries
      // again.
      CommonSceneTitlePrefab = Resources.Load<CpCommonSceneTitleBinder>(kCommonTitlePrefabPath);
    }
    #endregion  // static methods
  }
}
