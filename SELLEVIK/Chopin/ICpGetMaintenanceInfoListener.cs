
/*
 * Declares one callback that hands a GetMaintenanceInfoResponse to its implementer.
 */
namespace SELLEVIK.Chopin
{

    public interface ICpGetMaintenanceInfoListener
    {
        void OnGetMaintenanceInfoResponse(GetMaintenanceInfoResponse response);
    }
}
