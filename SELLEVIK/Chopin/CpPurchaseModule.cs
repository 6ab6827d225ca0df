/*
 * Runs in-app purchases by pairing the native billing wrapper NpPurchase, reached through
 * NpSingleton, with game-server requests, and keeps a file of pending transactions so interrupted
 * purchases can be settled later. A normal purchase goes PurchaseStart, then the server start
 * request, then a saved local record, then the native Purchase, then the receipt stored on that
 * record, then the server commit, then native SuccessPurchase, and finally the record is deleted
 * and the listener is told. Failed purchases are reported to the server through
 * CpPurchaseCancelClient. Retries either match a stored receipt to its bridge transaction id or
 * get one from a server inquiry or a fresh start request. Instance fields carry the product,
 * bridge id, receipt and listener between asynchronous callbacks, so overlapping flows on one
 * instance overwrite each other's state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using Valvador;
using Valvador.Common;
using UnityEngine;
using SELLEVIK.Chopin.Core;

namespace SELLEVIK.Chopin
{
    /// <summary>
    /// Product details returned by the billing store, built from one JSON object per product.
    /// </summary>
    public class CpPurchaseProductData
    {
        /// <summary>
        /// Every property starts non-null, and PriceNumber starts as "0" so it parses as a number
        /// even when never filled.
        /// </summary>
        public CpPurchaseProductData()
        {
            ProductId = string.Empty;
            Price = string.Empty;
            PriceNumber = "0";
            Title = string.Empty;
            Description = string.Empty;
        }

        /// <summary>
        /// Each key is read with an "as string" cast, so a missing or non-string value leaves that
        /// property null.
        /// </summary>
        public CpPurchaseProductData(IDictionary jsonDic) : this()
        {
            ProductId = jsonDic["sku"] as string;
            Price = jsonDic["price"] as string;
            // PriceNumber keeps only the digits of the display price, e.g. "$1.99" becomes "199"
            // and "¥120" becomes "120", so decimal separators are lost rather than interpreted.
            PriceNumber = System.Text.RegularExpressions.Regex.Replace(Price, @"[^\d]", string.Empty);
            Title = jsonDic["title"] as string;
            Description = jsonDic["description"] as string;
            PrintLog();
        }

        public string ProductId { get; set; }
        public string Price { get; set; }
        public string PriceNumber { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }

        private void PrintLog()
        {
        }
    }

    public class CpPurchaseModule
    {
        /// <summary>
        /// Static key handed to NpPurchase.Init by InitPurchase; it is shared by every instance.
        /// </summary>
        private static readonly string android_public_key_ = "YOUR_GOOGLE_PLAY_LICENSE_KEY";

        /// <summary>
        /// Has no initializer, so it is 0: a server result of 0 means success in every response
        /// handler here.
        /// </summary>
        private readonly int server_response_success;
        /// <summary>
        /// Commit result meaning the receipt was already processed; OnPurchaseCommitResponse then
        /// drops the local record and reports DaltalorDuplicationErr.
        /// </summary>
        private readonly int server_response_err_duplication = 206;
        /// <summary>
        /// Start-response result mapped to the age error; its string form "200" is also compared
        /// against native product-request error codes to select the billing-restriction message.
        /// </summary>
        private readonly int server_response_age_err = 200;
        /// <summary>
        /// User-facing text sent with BillingFuncLimitError when a product request fails with code
        /// "200".
        /// </summary>
        private readonly string kBillingFunctionalRestrictionErrorMsg = "ストアに接続できません\n「設定」>「一般」>「機能制限を設定」>\n「App内での購入」がONになっているのを\nご確認ください";

        /// <summary>
        /// Static so the static InitPurchase and InitFinish can reach it before any instance
        /// exists; a later InitPurchase call replaces the earlier listener.
        /// </summary>
        private static ICpPurchaseInitListener mICpPurInitListener = null;
        private ICpPurchaseListener mICpPurchaseListener = null;
        private ICpRequestProductsListener mICpReqPIDListener = null;
        private ICpPurchaseRetryCheckListener mICpPurRetryCheckListener = null;

        /// <summary>
        /// The fields below hold the state of the purchase in progress and are read by later
        /// callbacks rather than passed along.
        /// </summary>
        private string mProductId = string.Empty;
        private int mPrice = 0;
        private string mBridgeTransId = string.Empty;
        /// <summary>
        /// Starts as an empty receipt so ServerPurchaseCommit and LocalBridgeIdDelete can read
        /// Receipt before any purchase has completed.
        /// </summary>
        private NpPurchaseReceiptData mNpPurchaseReceiptData = new NpPurchaseReceiptData(string.Empty, string.Empty, string.Empty, string.Empty);
        /// <summary>
        /// Pending transactions, mirrored to Purchase.bin by every change; an entry holds a bridge
        /// id and product id from the start step, and UniqueKey is set to the receipt once the
        /// store purchase succeeds.
        /// </summary>
        private List<CpPurchaseReceiptInfo> mLocalReceiptList = null;
        /// <summary>
        /// Holds the successful commit response while the native transaction is finished, so
        /// OnTransactionEndSuccess can hand it to the listener.
        /// </summary>
        private PurchaseCommitResponse mLocalCommitResponse;

        /// <summary>
        /// LoadFromFile must run before CancelRetryCheck, because the cancel scan works on the
        /// records read back from disk.
        /// </summary>
        public CpPurchaseModule()
        {
            mPrice = 0;
            mProductId = string.Empty;
            mBridgeTransId = string.Empty;
            mNpPurchaseReceiptData = new NpPurchaseReceiptData(string.Empty, string.Empty, string.Empty, string.Empty);
            mLocalReceiptList = new List<CpPurchaseReceiptInfo>();
            LoadFromFile();
            CancelRetryCheck();
        }

        /// <summary>
        /// The listener is stored before Init so the InitFinish callback can forward the result to
        /// it.
        /// </summary>
        public static void InitPurchase(ICpPurchaseInitListener iCpPurInitListener)
        {
            mICpPurInitListener = iCpPurInitListener;

            NpSingleton<NpPurchase>.Instance.Init(android_public_key_, InitFinish);
        }

        /// <summary>
        /// Delegates entirely to NpPurchase.AllConsumption; the local receipt file is left
        /// unchanged.
        /// </summary>
        public void ClearPurchase()
        {
            NpSingleton<NpPurchase>.Instance.AllConsumption();
        }

        /// <summary>
        /// Replaces any earlier product listener; results arrive through RequestProductSuccess or
        /// RequestProductFailed.
        /// </summary>
        public void RequestProductsDetail(List<string> productIdList, ICpRequestProductsListener iCpReqPIDListener)
        {
            mICpReqPIDListener = iCpReqPIDListener;

            var array = productIdList.ToArray();
            NpSingleton<NpPurchase>.Instance.RequestProducts(array, RequestProductSuccess, RequestProductFailed);
        }

        /// <summary>
        /// Price, product and listener are kept in fields because OnPurchaseStartResponse and the
        /// later native callbacks read them; purchase_bonus_id is only forwarded to the server.
        /// </summary>
        public void PurchaseStart(int price, string productId, int purchase_bonus_id,ICpPurchaseListener listener)
        {
            this.mPrice = price;
            this.mProductId = productId;
            this.mICpPurchaseListener = listener;
            ServerPurchaseStart(mPrice, mProductId, purchase_bonus_id, OnPurchaseStartResponse);
        }

        /// <summary>
        /// Takes the bridge id and receipt that OnPurchaseCommitErr handed out, restores them into
        /// the fields and commits again; the outcome goes to whatever purchase listener is
        /// currently set.
        /// </summary>
        public void PurchaseCommitRetry(string bridgeTransId, NpPurchaseReceiptData receiptData)
        {
            mBridgeTransId = bridgeTransId;
            mNpPurchaseReceiptData = receiptData;
            ServerPurchaseCommit();
        }

        /// <summary>
        /// Only asks the native layer whether an unfinished transaction exists and reports true,
        /// false or an error to the retry-check listener; nothing is committed.
        /// </summary>
        public void RetryTransactionCheck(ICpPurchaseRetryCheckListener retryCheckListener)
        {
            mICpPurRetryCheckListener = retryCheckListener;
            NpSingleton<NpPurchase>.Instance.RetryTransaction(OnRetryExist, OnRetryNotExistOrErr);
        }

        /// <summary>
        /// Reloads the file first so records written since this instance was built are available
        /// when matching the pending receipt to a bridge id.
        /// </summary>
        public void RetryPurchase(ICpPurchaseListener listener)
        {
            LoadFromFile();

            mICpPurchaseListener = listener;

            NpSingleton<NpPurchase>.Instance.RetryTransaction(RetryPurchaseSuccess, RetryPurchaseErr);
        }

        #region PurchaseStart
        /// <summary>
        /// On success the bridge id and product are saved to disk before the native purchase opens,
        /// so an interruption leaves a record that the constructor's CancelRetryCheck or
        /// RetryPurchase can act on. Result 200 reports PurchaseStartAgeErr; any other non-zero
        /// result reports ServerStartConnErr.
        /// </summary>
        private void OnPurchaseStartResponse(PurchaseStartResponse purchaseStartResponse)
        {
            if (purchaseStartResponse.result == server_response_success)
            {
                mBridgeTransId = purchaseStartResponse.bridgeTransId;
                CpPurchaseReceiptInfo receiptInfo = new CpPurchaseReceiptInfo(mBridgeTransId, mProductId);
                mLocalReceiptList.Add(receiptInfo);
                SaveAtFile();
                NpSingleton<NpPurchase>.Instance.Purchase(mProductId, true, PurchaseSuccess, PurchaseFailed);
            }
            else if (purchaseStartResponse.result == server_response_age_err)
            {
                if (mICpPurchaseListener != null)
                {
                    mICpPurchaseListener.OnPurchaseError(CpPurchaseModuleStatusCode.PurchaseStartAgeErr, purchaseStartResponse.detail);
                }
            }
            else
            {
                if (mICpPurchaseListener != null)
                {
                    mICpPurchaseListener.OnPurchaseError(CpPurchaseModuleStatusCode.ServerStartConnErr, purchaseStartResponse.detail);
                }
            }
        }
        #endregion

        #region PurchaseCancel
        /// <summary>
        /// Handles the server cancel for the error codes listed in PurchaseFailed; the listener
        /// always gets PurchaseCancel, with the server detail only when the cancel itself was
        /// refused, and the local record is removed only on success.
        /// </summary>
        private void OnPurchaseCancelResponse(PurchaseCancelResponse purchaseCancelResponse)
        {
            if (purchaseCancelResponse.result == server_response_success)
            {
                LocalBridgeIdDelete(purchaseCancelResponse.bridgeTransId, purchaseCancelResponse.productId);

                if (mICpPurchaseListener != null)
                {
                    mICpPurchaseListener.OnPurchaseError(CpPurchaseModuleStatusCode.PurchaseCancel, string.Empty);
                }
            }
            else
            {
                if (mICpPurchaseListener != null)
                {
                    mICpPurchaseListener.OnPurchaseError(CpPurchaseModuleStatusCode.PurchaseCancel, purchaseCancelResponse.detail);
                }
            }
        }

        /// <summary>
        /// Same flow as OnPurchaseCancelResponse but used for all other native error codes, so the
        /// listener gets PurchaseErr instead.
        /// </summary>
        private void OnErrPurchaseCancelResponse(PurchaseCancelResponse purchaseCancelResponse)
        {
            if (purchaseCancelResponse.result == server_response_success)
            {
                LocalBridgeIdDelete(purchaseCancelResponse.bridgeTransId, purchaseCancelResponse.productId);

                if (mICpPurchaseListener != null)
                {
                    mICpPurchaseListener.OnPurchaseError(CpPurchaseModuleStatusCode.PurchaseErr, string.Empty);
                }
            }
            else
            {
                if (mICpPurchaseListener != null)
                {
                    mICpPurchaseListener.OnPurchaseError(CpPurchaseModuleStatusCode.PurchaseErr, purchaseCancelResponse.detail);
                }
            }
        }

        /// <summary>
        /// Result of the background cancel sent by CancelRetryCheck; no listener is involved, and a
        /// failed or null response leaves the record on disk so a later construction tries again.
        /// </summary>
        private void OnBGParCanRes(PurchaseCancelResponse purchaseCancelResponse)
        {
            if (purchaseCancelResponse != null && purchaseCancelResponse.result == server_response_success) 
            {
                LocalBridgeIdDelete(purchaseCancelResponse.bridgeTransId, purchaseCancelResponse.productId);
            }
        }
        #endregion

        #region Purchase Commit
        /// <summary>
        /// On success the local record is not removed yet; that waits for OnTransactionEndSuccess
        /// after the native transaction is finished. On any result other than 0 or 206 the caller
        /// gets the bridge id and receipt so it can call PurchaseCommitRetry.
        /// </summary>
        private void OnPurchaseCommitResponse(PurchaseCommitResponse purchaseCommitResponse)
        {
            if (purchaseCommitResponse.result == server_response_success)
            {
                mLocalCommitResponse = purchaseCommitResponse;
                NpSingleton<NpPurchase>.Instance.SuccessPurchase(OnTransactionEndSuccess, OnTransactionEndFailed);
            }
            else if (purchaseCommitResponse.result == server_response_err_duplication)
            {
                LocalBridgeIdDelete(mNpPurchaseReceiptData.Receipt);
                if (mICpPurchaseListener != null)
                {
                    mICpPurchaseListener.OnPurchaseError(CpPurchaseModuleStatusCode.DaltalorDuplicationErr, purchaseCommitResponse.detail);
                }
            }
            else
            {
                if (mICpPurchaseListener != null)
                {
                    mICpPurchaseListener.OnPurchaseCommitErr(mBridgeTransId, mNpPurchaseReceiptData, purchaseCommitResponse.detail);
                }
            }
        }
        #endregion

        #region Retry ID


        /// <summary>
        /// Used when a retried receipt matched no local record: a server-supplied bridge id leads
        /// straight to a commit, otherwise RetryIdReissue starts a new server transaction for the
        /// product.
        /// </summary>
        private void OnPurchaseInquiryResponse(PurchaseInquiryResponse purchaseInquiryResponse)
        {
            if (purchaseInquiryResponse.result == server_response_success)
            {
                mBridgeTransId = purchaseInquiryResponse.bridgeTransId;
                ServerPurchaseCommit();
            }
            else
            {
                RetryIdReissue();
            }
        }
        #endregion

        #region NpPurchase Responce

        /// <summary>
        /// Static because initialization happens before any instance; without a listener the result
        /// is dropped.
        /// </summary>
        private static void InitFinish(bool isSuccess)
        {
            if (mICpPurInitListener != null)
            {
                mICpPurInitListener.OnInitFinish(isSuccess);
            }
        }

        #region Requst Prroducts Responce

        /// <summary>
        /// The cast expects a JSON array whose elements are objects; each element becomes one
        /// CpPurchaseProductData in the same order.
        /// </summary>
        private void RequestProductSuccess(string jsonData)
        {
            IList jsonList = (IList)Json.Deserialize(jsonData);
            List<CpPurchaseProductData> list = new List<CpPurchaseProductData>();
            foreach (System.Collections.IDictionary item in jsonList)
            {
                CpPurchaseProductData purchaseData = new CpPurchaseProductData(item);
                list.Add(purchaseData);
            }

            if (mICpReqPIDListener != null)
            {
                mICpReqPIDListener.OnRequestProductsSuccess(list);
            }
        }

        /// <summary>
        /// The native error code arrives as a string, so it is compared with "200" to choose
        /// between the billing-restriction message and the network message.
        /// </summary>
        private void RequestProductFailed(string errorCode)
        {
            if (mICpReqPIDListener != null)
            {
                if (server_response_age_err.ToString() == errorCode)
                {
                    mICpReqPIDListener.OnRequestProductsError(CpPurchaseModuleStatusCode.BillingFuncLimitError, kBillingFunctionalRestrictionErrorMsg);
                }
                else
                {
                    mICpReqPIDListener.OnRequestProductsError(CpPurchaseModuleStatusCode.RequestProductsErr, CpDefine.NetworkErrMsg);
                }
            }
        }


        /// <summary>
        /// Parses the same way as RequestProductSuccess but uses only the first product: its
        /// digit-only price becomes the start-request price, e.g. PriceNumber "199" is sent as 199
        /// with bonus id 0. An empty list ends the retry with no listener call.
        /// </summary>
        private void RetryRequestProductSuccess(string jsonData)
        {
            IList jsonList = (IList)Json.Deserialize(jsonData);
            List<CpPurchaseProductData> list = new List<CpPurchaseProductData>();
            foreach (System.Collections.IDictionary item in jsonList)
            {
                CpPurchaseProductData purchaseData = new CpPurchaseProductData(item);
                list.Add(purchaseData);
            }

            if (list.Count > 0)
            {
                ServerPurchaseStart(int.Parse(list[0].PriceNumber), list[0].ProductId, 0, (PurchaseStartResponse response) =>
                    {
                        // A successful start supplies a new bridge id, and the commit then uses
                        // the receipt already stored by RetryPurchaseSuccess.
                        if (response.result == server_response_success)
                        {
                            mBridgeTransId = response.bridgeTransId;
                            ServerPurchaseCommit();
                        }
                        else if (response.result == server_response_age_err)
                        {
                            if (mICpPurchaseListener != null)
                            {
                                mICpPurchaseListener.OnPurchaseError(CpPurchaseModuleStatusCode.RetryPurchaseStartAgeErr, response.detail);
                            }
                        }
                        else
                        {
                            if (mICpPurchaseListener != null)
                            {
                                mICpPurchaseListener.OnPurchaseError(CpPurchaseModuleStatusCode.RetryServerStartConnErr, response.detail);
                            }
                        }
                    });
            }
        }
        #endregion

        #region Purchase Responce
        /// <summary>
        /// Every local record with the current bridge id and this product gets the receipt as its
        /// UniqueKey and is saved before the commit, so a receipt that fails to commit can later be
        /// matched by RetryPurchaseSuccess.
        /// </summary>
        private void PurchaseSuccess(NpPurchaseReceiptData purchaseReceiptData)
        {
            purchaseReceiptData.PrintLog();
            mNpPurchaseReceiptData = purchaseReceiptData;

            foreach (CpPurchaseReceiptInfo receiptInfo in mLocalReceiptList)
            {
                if (receiptInfo.BridgeTransId.Equals(mBridgeTransId) && receiptInfo.ProductID.Equals(purchaseReceiptData.ProductId))
                {
                    receiptInfo.UniqueKey = purchaseReceiptData.Receipt;
                    SaveAtFile();
                }
            }
            ServerPurchaseCommit();
        }

        /// <summary>
        /// Nothing, including the server cancel, happens unless a purchase listener is set.
        /// </summary>
        private void PurchaseFailed(string errCode)
        {

            if (mICpPurchaseListener != null)
            {
                if (string.IsNullOrEmpty(errCode))
                {
                    // An empty code becomes 0 so it can be parsed and falls into the default
                    // cancel branch.
                    errCode = "0";
                }
                
                int errorCode                   = int.Parse(errCode);
                
                // The parsed code is stored on each record of the current transaction and saved,
                // so CancelRetryCheck can send it with a later background cancel.
                for (int i = 0; i < mLocalReceiptList.Count; ++i)
                {
                    if (mLocalReceiptList[i].BridgeTransId != mBridgeTransId)
                    {
                        continue;
                    }

                    mLocalReceiptList[i].ErrorCode = errorCode;
                    SaveAtFile();
                }

                // Codes 100, 101, 105, 106, 199 and 200 go to OnPurchaseCancelResponse and are
                // reported as PurchaseCancel; every other code is reported as PurchaseErr.
                switch (errorCode)
                {
                    case 100:
                    case 101:
                    case 105:
                    case 106:
                    case 199:
                    case 200:
                        new CpPurchaseCancelClient().DoRequest(mBridgeTransId, errorCode, OnPurchaseCancelResponse);
                    break;
                    default:
                        new CpPurchaseCancelClient().DoRequest(mBridgeTransId, errorCode, OnErrPurchaseCancelResponse);
                        break;
                }
                
            }
        }

        /// <summary>
        /// The receipt is ignored here; only the existence of a pending transaction is reported.
        /// </summary>
        private void OnRetryExist(NpPurchaseReceiptData purchaseReceiptData)
        {
            if (mICpPurRetryCheckListener != null)
            {
                mICpPurRetryCheckListener.OnRetryCheckResult(true);
            }
        }

        /// <summary>
        /// The flag separates "no pending transaction" (reported as false) from a failed check
        /// (reported as RetryTranCheckErr).
        /// </summary>
        private void OnRetryNotExistOrErr(bool isRetryNotExist)
        {
            if (isRetryNotExist)
            {
                if (mICpPurRetryCheckListener != null)
                {
                    mICpPurRetryCheckListener.OnRetryCheckResult(false);
                }
            }
            else
            {
                if (mICpPurRetryCheckListener != null)
                {
                    mICpPurRetryCheckListener.OnPurchaseRetryErr(CpPurchaseModuleStatusCode.RetryTranCheckErr, CpDefine.NetworkErrMsg);
                }
            }
        }

        /// <summary>
        /// Looks for a local record whose UniqueKey equals this receipt and whose product matches,
        /// skipping entries with missing fields; the first match supplies the bridge id for an
        /// immediate commit.
        /// </summary>
        private void RetryPurchaseSuccess(NpPurchaseReceiptData purchaseReceiptData)
        {
            purchaseReceiptData.PrintLog();
            string uniqueKey = string.Empty;

            uniqueKey = purchaseReceiptData.Receipt;

            if (mLocalReceiptList != null)
            {
                foreach (var data in mLocalReceiptList)
                {
                    if (data == null) 
                    {
                        continue;
                    }
                    
                    if (string.IsNullOrEmpty(data.UniqueKey))
                    {
                        continue;
                    }

                    if (string.IsNullOrEmpty(data.ProductID))
                    {
                        continue;
                    }

                    if (data.UniqueKey.Equals(uniqueKey) && data.ProductID.Equals(purchaseReceiptData.ProductId))
                    {
                        mBridgeTransId = data.BridgeTransId;
                        mNpPurchaseReceiptData = purchaseReceiptData;
                        ServerPurchaseCommit();
                        return;
                    }
                }
            }
            // No local record matched, so the receipt is kept and the server is asked which bridge
            // id belongs to this product.
            mNpPurchaseReceiptData = purchaseReceiptData;
            ServerPurchaseInquiry(purchaseReceiptData.ProductId, OnPurchaseInquiryResponse);
        }

        /// <summary>
        /// Both branches report with the network message; only the status code differs.
        /// </summary>
        private void RetryPurchaseErr(bool isRetryNotExist)
        {
            if (isRetryNotExist)
            {
                if (mICpPurchaseListener != null)
                {
                    mICpPurchaseListener.OnPurchaseError(CpPurchaseModuleStatusCode.RetryPurchaseNotExistErr, CpDefine.NetworkErrMsg);
                }
            }
            else
            {
                if (mICpPurchaseListener != null)
                {
                    mICpPurchaseListener.OnPurchaseError(CpPurchaseModuleStatusCode.RetryTranCheckErr, CpDefine.NetworkErrMsg);
                }
            }
        }
        #endregion

        #region Transaction End
        /// <summary>
        /// The native transaction is finished, so every record carrying this receipt is deleted
        /// before the stored commit response is passed to the listener.
        /// </summary>
        private void OnTransactionEndSuccess()
        {
            LocalBridgeIdDelete(mNpPurchaseReceiptData.Receipt);

            if (mICpPurchaseListener != null)
            {
                mICpPurchaseListener.OnPurchaseSuccess(mLocalCommitResponse);
            }
        }

        /// <summary>
        /// The native message is not forwarded; the listener always receives ConsumeErr with the
        /// network message.
        /// </summary>
        private void OnTransactionEndFailed(string errMsg)
        {
            if (mICpPurchaseListener != null)
            {
                mICpPurchaseListener.OnPurchaseError(CpPurchaseModuleStatusCode.ConsumeErr, CpDefine.NetworkErrMsg);
            }
        }


        #endregion

        #endregion

        #region Send Request

        /// <summary>
        /// The first lambda fills the request and the second passes the response unchanged to the
        /// caller's callback.
        /// </summary>
        private void ServerPurchaseStart(int price, string product_id, int purchase_bonus_id, Action<PurchaseStartResponse> callback)
        {
            GenericClient<PurchaseStartRequest, PurchaseStartResponse>.DoRequest(
            (PurchaseStartRequest request) =>
            {
                request.price = price;
                request.productId = product_id;
                request.purchase_bonus_id = purchase_bonus_id;
            },
            (PurchaseStartResponse response) =>
            {
                callback.Invoke(response);
            },
            true);
        }

        /// <summary>
        /// The commit response is cleared first so a stale value from an earlier purchase cannot
        /// reach OnTransactionEndSuccess; the request lambda reads the bridge id and receipt fields
        /// as they are when the request is built.
        /// </summary>
        private void ServerPurchaseCommit()
        {
            mLocalCommitResponse = null;
            GenericClient<PurchaseCommitRequest, PurchaseCommitResponse>.DoRequest(
            (PurchaseCommitRequest request) =>
            {
                request.bridgeTransId = mBridgeTransId;
                request.purchaseData = mNpPurchaseReceiptData.Receipt;
                request.dataSignature = mNpPurchaseReceiptData.Signature;
            },
            OnPurchaseCommitResponse,
            true);
        }

        /// <summary>
        /// Asks the server for the bridge id of a pending purchase of this product and passes the
        /// response to the callback.
        /// </summary>
        private void ServerPurchaseInquiry(string productId, Action<PurchaseInquiryResponse> callback)
        {
            GenericClient<PurchaseInquiryRequest, PurchaseInquiryResponse>.DoRequest(
            (PurchaseInquiryRequest request) =>
            {
                request.productId = productId;
            },
            (PurchaseInquiryResponse response) =>
            {
                callback.Invoke(response);
            },
            true);
        }
        #endregion

        #region Util

        /// <summary>
        /// Only the first record that has a bridge id and product but no receipt is cancelled per
        /// call, because of the break; any others wait for later constructions after this one is
        /// removed.
        /// </summary>
        private void CancelRetryCheck()
        {
            foreach (CpPurchaseReceiptInfo receiptInfo in mLocalReceiptList)
            {
                if (!string.IsNullOrEmpty(receiptInfo.BridgeTransId) && !string.IsNullOrEmpty(receiptInfo.ProductID) && string.IsNullOrEmpty(receiptInfo.UniqueKey))
                {
                    new CpPurchaseCancelClient().DoRequest(receiptInfo.BridgeTransId, receiptInfo.ErrorCode, OnBGParCanRes);
                    break;
                }
            }
        }

        /// <summary>
        /// Looks up the receipt's product so RetryRequestProductSuccess can start a new server
        /// transaction with its price; errors go to the purchase listener as BillingFuncLimitError
        /// for "200" and RetryRequestProductsErr otherwise.
        /// </summary>
        private void RetryIdReissue()
        {
            List<string> productIdList = new List<string>();
            productIdList.Add(mNpPurchaseReceiptData.ProductId);
            var array = productIdList.ToArray();

            NpSingleton<NpPurchase>.Instance.RequestProducts(array, RetryRequestProductSuccess, (string errorCode) =>
            {
                if (mICpPurchaseListener != null)
                {
                    if (server_response_age_err.ToString() == errorCode)
                    {
                        mICpPurchaseListener.OnPurchaseError(CpPurchaseModuleStatusCode.BillingFuncLimitError, kBillingFunctionalRestrictionErrorMsg);
                    }
                    else
                    {
                        mICpPurchaseListener.OnPurchaseError(CpPurchaseModuleStatusCode.RetryRequestProductsErr, CpDefine.NetworkErrMsg);
                    }
                }
            });
        }

        /// <summary>
        /// Returns the OS version as a float, or 7.0f when it does not parse, e.g. "12.4" gives
        /// 12.4f while "12.4.1" fails float.TryParse and gives 7.0f.
        /// </summary>
        private float GetiOSVersion()
        {
            string osVersion = NpDeviceInfo.GetOSVersion();
            float version;
            if (float.TryParse(osVersion, out version))
            {
                return version;
            }
            else
            {
                return 7.0f;
            }
        }
        #endregion

        #region Local save load

        /// <summary>
        /// Walks backward so removing an entry does not shift unvisited ones; entries missing
        /// either id are skipped, and the file is rewritten after each removal.
        /// </summary>
        private void LocalBridgeIdDelete(string bridgeTransId, string productId)
        {
            if (mLocalReceiptList == null)
            {
                return;
            }
            for (int i = mLocalReceiptList.Count - 1; i >= 0; i--)
            {
                if (string.IsNullOrEmpty(mLocalReceiptList[i].BridgeTransId))
                {
                    continue;
                }

                if (string.IsNullOrEmpty(mLocalReceiptList[i].ProductID))
                {
                    continue;
                }

                if (mLocalReceiptList[i].BridgeTransId.Equals(bridgeTransId) && mLocalReceiptList[i].ProductID.Equals(productId))
                {
                    mLocalReceiptList.Remove(mLocalReceiptList[i]);
                    SaveAtFile();
                }
            }
        }

        /// <summary>
        /// Removes every record whose UniqueKey equals the receipt; records that never received a
        /// receipt cannot match.
        /// </summary>
        private void LocalBridgeIdDelete(string uniqueKey)
        {
            if (mLocalReceiptList == null)
            {
                return;
            }

            for (int i = mLocalReceiptList.Count - 1; i >= 0; i--)
            {
                if (string.IsNullOrEmpty(mLocalReceiptList[i].UniqueKey)) 
                {
                    continue;
                }
                if (mLocalReceiptList[i].UniqueKey.Equals(uniqueKey))
                {
                    mLocalReceiptList.Remove(mLocalReceiptList[i]);
                    SaveAtFile();
                }
            }
        }


        private string GetSaveFileStreamPath()
        {
            // The pending-transaction file lives in Unity's persistent data folder so it outlives
            // the session.
            return Application.persistentDataPath + "/Purchase.bin";
        }

        /// <summary>
        /// With no file the current list stays as it is; with a file the list is replaced by its
        /// unpacked contents.
        /// </summary>
        private void LoadFromFile()
        {
            string saveFilePath = GetSaveFileStreamPath();
            if (System.IO.File.Exists(saveFilePath))
            {
                using (var fileStream = new System.IO.FileStream(saveFilePath, System.IO.FileMode.Open))
                {
                    this.mLocalReceiptList = CpInazumaMsgPack.Unpack<List<CpPurchaseReceiptInfo>>(fileStream);
                }
            }
        }

        private void SaveAtFile()
        {
            // FileMode.Create truncates any existing file, so each save writes the whole list
            // afresh.
            using (var fileStream = new System.IO.FileStream(GetSaveFileStreamPath(), System.IO.FileMode.Create))
            {
                CpInazumaMsgPack.Pack(this.mLocalReceiptList, fileStream);
                Debug.Log("PurchaseSave : 100");
            }
        }
        #endregion

        private static System.Action<bool> cuk;
    }
}
