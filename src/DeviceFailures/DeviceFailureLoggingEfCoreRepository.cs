/*
 * Reads failure log records through an EF Core repository. One private builder adds optional
 * conditions to the base query. The count and the paged list both call that builder with the same
 * arguments, so a total and its pages match. A separate method looks up a single record by id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Threading;
using System.Threading.Tasks;
using Jalrinix.DeviceManagement.EntityFrameworkCore;
using Jalrinix.DeviceManagement.FailureModes;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace Jalrinix.DeviceManagement.DeviceFailures;

public class DeviceFailureLoggingEfCoreRepository : EfCoreRepository<DeviceManagementDbContext,DeviceFailureLogging,Guid>,IDeviceFailureLoggingRepository
{
    public DeviceFailureLoggingEfCoreRepository(IDbContextProvider<DeviceManagementDbContext> dbContextProvider) : base(dbContextProvider)
    {
    }
    
    public async Task<int> GetCountAsync(
        string filter = null,
        Guid? deviceId = null,
        Guid? orderId = null,
        FailureReasonType? reasonType = null,
        string failureCode = null, 
        bool? isNewFailure = null, 
        DateTime? beginTime = null, 
        DateTime? endTime = null, 
        List<string> deviceCodes = null,
        bool? isReviewed = null,
        CancellationToken cancellationToken = default)
    {
        // Counts with the same conditions that GetListAsync applies, so callers can pair this
        // total with a page.
        return await (await SetFilter(filter, deviceId, orderId, reasonType, failureCode, isNewFailure, beginTime, endTime, deviceCodes, isReviewed)).CountAsync(GetCancellationToken(cancellationToken));
    }
    private async Task<IQueryable<DeviceFailureLogging>> SetFilter(string filter = null,
        Guid? deviceId = null,
        Guid? orderId = null,
        FailureReasonType? reasonType = null,
        string failureCode = null, 
        bool? isNewFailure = null, 
        DateTime? beginTime = null, 
        DateTime? endTime = null, 
        List<string> deviceCodes = null,
        bool? isReviewed = null)
    {
        // Each WhereIf adds its condition only when its argument is set, and null arguments leave
        // the query unfiltered. The failure-code match is dropped when isNewFailure is true,
        // because new failures are the records whose FailureModeCode is empty. For example, with
        // isNewFailure true and failureCode "X", only records with an empty code are returned. The
        // begin and end times bound CreationTime inclusively at both ends.
        return (await GetQueryableAsync()).WhereIf(!filter.IsNullOrEmpty(), new FilterDeviceFailureLoggingSpecification(filter).ToExpression())
            .WhereIf(deviceId.HasValue, x => x.DeviceId == deviceId.Value)
            .WhereIf(orderId.HasValue, x => x.OrderId == orderId.Value)
            .WhereIf(reasonType.HasValue, x => x.ReasonType == reasonType.Value)
            .WhereIf(isNewFailure != true && !failureCode.IsNullOrWhiteSpace(),x=> !string.IsNullOrWhiteSpace(x.FailureModeCode)  && x.FailureModeCode==failureCode)
            .WhereIf(beginTime.HasValue,x=>x.CreationTime>=beginTime)
            .WhereIf(endTime.HasValue,x=>x.CreationTime<=endTime)
            .WhereIf(isNewFailure.HasValue&&isNewFailure.Value,x=>string.IsNullOrEmpty(x.FailureModeCode))
            .WhereIf(!deviceCodes.IsNullOrEmpty(),x=>deviceCodes.Contains(x.DeviceCode))
            .WhereIf(isReviewed.HasValue,x=>x.IsReviewed==isReviewed.Value)
            ;
    }
    
    public async Task<List<DeviceFailureLogging>> GetListAsync(
        string filter = null,
        Guid? deviceId = null,
        Guid? orderId = null,
        FailureReasonType? reasonType = null,
        string failureCode = null,
        bool? isNewFailure = null,
        DateTime? beginTime = null,
        DateTime? endTime = null, 
        List<string> deviceCodes = null,
        bool? isReviewed = null,
        string sorting = null,
        int maxResultCount = int.MaxValue,
        int skipCount = 0,
        CancellationToken cancellationToken = default)
    {
        // The sorting string is parsed at run time by the dynamic LINQ OrderBy. When it is blank,
        // results are ordered by CreationTime ascending. PageBy skips skipCount rows and then
        // takes maxResultCount rows, so the defaults of 0 and int.MaxValue return every match.
        return await (await SetFilter(filter, deviceId, orderId, reasonType,failureCode,isNewFailure,beginTime,endTime,deviceCodes,isReviewed))
            .OrderBy(string.IsNullOrWhiteSpace(sorting) ? nameof(DeviceFailureLogging.CreationTime) : sorting)
            .PageBy(skipCount, maxResultCount).ToListAsync(GetCancellationToken(cancellationToken));
    }
    
    public async Task<DeviceFailureLogging> GetByIdAsync(Guid? id)
    {
        // Returns null when no record has this id, including when id is null.
        return await (await GetQueryableAsync()).Where(x => x.Id == id).FirstOrDefaultAsync();
    }
    
    
}
