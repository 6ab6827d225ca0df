/*
 * Graphics-layer enums for transition direction, UI outcome and UI progress, plus listener
 * interfaces through which model, sprite and transition work reports back.
 */
using UnityEngine;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin.Graphic
{
  public enum CpTransitionType
  {
    FadeIn = 0,
    FadeOut
  }

  public enum CpUIResult
  {
    OK = 0,
    Canceled,
    Aborted,
    Error
  }

  public enum CpUIStatus
  {
    None = 0,
    Running,
    Finished
  }

  /// <summary>
  /// Success reports by model name, but failure reports the CpResourceURI instead.
  /// </summary>
  public interface ICpModelManagerListener
  {
    void OnModelLoadSuccess(string model_name, object user_data);

    void OnModelLoadFailed(CpResourceURI uri, object user_data);
  }

  public interface ICpSpriteManagerListener
  {
    void OnSpriteLoadSuccess(Sprite[] sprite_list, object user_data);

    void OnSpriteLoadFailed(CpResourceURI uri, object user_data);
  }

  public interface ICpTransitionEventListener
  {
    void OnTransitionEffectEnd();
  }
}
