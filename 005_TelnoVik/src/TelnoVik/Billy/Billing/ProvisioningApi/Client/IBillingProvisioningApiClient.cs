/*
 * Reads billing provisioning data: a refund by bill, a DealApiDto from GetOperatorAsync by
 * recipient and product, and goods contexts by good id, several ids, bill or order. Every call
 * wraps its payload in ProvisioningApiResult and takes a timeout that defaults to 10000.
 */
using System;
using System.Threading.Tasks;
using TelnoVik.Billy.Billing.ProvisioningApi.Models;

namespace TelnoVik.Billy.Billing.ProvisioningApi.Client
{
    public interface IBillingProvisioningApiClient
    {
        Task<ProvisioningApiResult<RefundApiDto>> GetRefundAsync(Guid billId, int timeout = 10000);

        Task<ProvisioningApiResult<DealApiDto>> GetOperatorAsync(Guid recipientId, string productId, int timeout = 10000);

        Task<ProvisioningApiResult<GoodApiDto>> GetGoodContextAsync(Guid goodId, int timeout = 10000);

        Task<ProvisioningApiResult<GoodApiDto[]>> SelectGoodsContextAsync(Guid[] goodIds, int timeout = 10000);

        Task<ProvisioningApiResult<GoodApiDto[]>> GetGoodsContextByBillIdAsync(Guid billId, int timeout = 10000);

        Task<ProvisioningApiResult<GoodApiDto[]>> GetGoodsContextByOrderIdAsync(Guid orderId, int timeout = 10000);
    }
    
}
