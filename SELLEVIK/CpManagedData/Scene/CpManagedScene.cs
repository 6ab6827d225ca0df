using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using SELLEVIK.Chopin.Core;

namespace CpManagedData.Scene
{
  /// <summary>
  /// systemManager に当たる処理をいれる予定.
  /// CpSceneInfo Config を直接参照していた
  /// 各 managerData は、Load時の関数が設定されているので、Info内のdeleg書き換える必要はない。
  /// </summary>
  public enum Type
  {
    /// <summary>
    /// Inside this namespace, Type means this enum rather than System.Type, so a file importing
    /// both must qualify one.
    /// </summary>
    None = -1,
    Default = 0,
    Title,
    Home,
    Equip,
    Strengthen,
    Gacha,
    Quest,
    Field,
    Battle,
    Adventure,
    Popup,
    Shared
  }

  /// <summary>
  /// Managed な targetFrameRate を、以下の用に置き方を変更する予定.
  /// 変更理由.
  /// - モデル切り替え毎に固定の処理に戻す手間を省く為.
  /// - Targetフレームを下げない事が明示されたので、その対応
  /// </summary>
  [Flags]
  public enum Flags : ulong {
    None = 0,
    /// <summary>
    /// Shifts start from a long 1, so 1L &lt;&lt; 63 is negative and cannot convert to ulong; a
    /// 64th flag needs 1UL.
    /// </summary>
    ModelCulling = 1L << 0,
    ModelCullingDebug = 1L << 1,
    ModelOptimizeSettings = 1L << 2,
    UIOptimizeSettings = 1L << 3,
    Default = ModelCulling |
              ModelOptimizeSettings
  };
}
