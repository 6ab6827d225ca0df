namespace SELLEVIK.Chopin
{
    /// <summary>
    /// Receives each maintenance alert line the chat client gets.
    /// </summary>
    public interface IMaintenanceAlertListener
    {
        void OnReceivedMessage(string message);
    }
}
