
/*
 * Declares one callback that receives a GetExchangeItemCategoryListResponse object when invoked.
 */
namespace SELLEVIK.Chopin
{

    public interface ICpGetExchangeItemCategoryListListener 
    {
       void OnGetExchangeItemCategoryListResponse(GetExchangeItemCategoryListResponse response);
    }
}
