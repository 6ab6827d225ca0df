
/*
 * Declares one callback that receives a GetExchangeItemListResponse object when invoked.
 */
namespace SELLEVIK.Chopin
{

    public interface ICpGetExchangeItemListListener 
    {
       void OnGetExchangeItemListResponse(GetExchangeItemListResponse response);
    }
}
