namespace CpManagedData.Model
{
  /// <summary>
  /// モデル種別.
  /// ダウンロードフォルダリソースで使用.
  /// </summary>
  public enum GroupType
  {
    /// <summary>
    /// None is -1, outside any zero-based index. All follows the last group, so its value 6 is the
    /// count from Default through Enemy.
    /// </summary>
    None = -1,
    Default = 0,
    Background,
    Field,
    Effect,
    Player,
    Enemy,
    All
  }

  /// <summary>
  /// アニメーションドライべ・ダウンロードフォルダリソースで使用.
  /// </summary>
  public enum BackgroundParts
  {
    Ground,
    Sky,
    UV,
    All
  }

  /// <summary>
  /// アニメーションドライべ・ダウンロードフォルダリソースで使用.
  /// </summary>
  public enum FieldParts
  {
    Ground = 0,
    Sky,
    UV,
    Assets,
    All
  }

  /// <summary>
  /// エフェクトインデックス.
  /// ダウンロードフォルダリソースで使用.
  /// </summary>
  public enum EffectParts
  {
    Effect,
    Ability,
    AttackHit,
    BMChant,
    SystemEffect,
    All
  }

  /// <summary>
  /// プレイヤーパーツインデックス.
  /// ダウンロードフォルダリソースで使用.
  /// </summary>
  public enum PlayerParts
  {
    /// <summary>
    /// In each parts enum, All equals the number of parts (6 here), and a member added before All
    /// shifts it.
    /// </summary>
    Shield = 0,
    Weapon,
    HeadGear,
    Armor,
    Body,
    Shadow,
    All
  }

  /// <summary>
  /// 敵パーツインデックス.
  /// ダウンロードフォルダリソースで使用.
  /// </summary>
  public enum EnemyParts
  {
    EN = 0,
    BS,
    Shadow,
    All
  }
}
