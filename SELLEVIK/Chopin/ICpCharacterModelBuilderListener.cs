/*
 * Receives completion or failure of a character model build, each with an arbitrary user_data
 * object.
 */
namespace SELLEVIK.Chopin
{
    /// <summary>
    /// キャラクターモデル構築の結果を受け取るインターフェース
    /// </summary>
    public interface ICpCharacterModelBuilderListener
    {
        void OnComplete_CharacterModelBuild(object user_data);
        void OnFaild_CharacterModelBuild(object user_data);
    }
}
