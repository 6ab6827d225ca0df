/*
 * Receives completion or failure of a model build through the adapter; each callback carries the
 * caller's user data.
 */
namespace SELLEVIK.Chopin
{
    /// <summary>
    /// キャラクターモデル構築アダプターの結果を受け取るインターフェース
    /// </summary>
    public interface ICpCharacterModelBuilderAdapterListener
    {
        void OnComplete_CharacterModelBuilderAdapter(object user_data);
        void OnFailed_CharacterModelBuilderAdapter(object user_data);
    }
}
