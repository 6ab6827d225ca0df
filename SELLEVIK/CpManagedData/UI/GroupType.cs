/*
 * Tags the screen region a UI instance belongs to; None is -1, so an unset field reads as Default.
 */
using CpManagedData.Scene;
using UnityEngine;
using SELLEVIK.Chopin.Graphic;


namespace CpManagedData.UI
{
  /// <summary>
  /// グループ種別.
  /// 各XrMBインスタンスが何れの種別に所属しているか（フッター/ヘッダー/メインコンテンツ/...）を示す指標となる.
  /// </summary>
  public enum GroupType {
    None = -1,
    Default = 0,
    Header,
    Footer,
    Main,
    Sub,
    TableCell   // XrMB推奨なので必須の分離
  }
}
