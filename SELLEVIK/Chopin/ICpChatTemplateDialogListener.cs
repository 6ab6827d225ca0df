/*
 * Receives the chosen template message text, or notice that the dialog was cancelled.
 */
namespace SELLEVIK.Chopin
{
    /// <summary>
    /// チャット定型文ダイアログの操作を受け取るインターフェース
    /// </summary>
    public interface ICpChatTemplateDialogListener
    {
        void OnTapped_Template(string message);
        void OnCanceled_Template();
    }
}
