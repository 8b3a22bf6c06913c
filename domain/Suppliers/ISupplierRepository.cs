/*
 * Declares a supplier list and a supplier count over the same optional filters: a free-text filter
 * plus one filter per Supplier field.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.DeviceManagement.Suppliers
{
    /// <summary>
    /// Stores suppliers and lists or counts them by filter.
    /// </summary>
    public interface ISupplierRepository : IRepository<Supplier, Guid>
    {
        /// <summary>
        /// With the defaults, maxResultCount is int.MaxValue and skipCount is 0, so a call with no
        /// arguments asks for every matching supplier; isAbroad is bool? so null leaves that field
        /// unfiltered.
        /// </summary>
        Task<List<Supplier>> GetListAsync(
            string filterText = null,
            string name = null,
            string alias = null,
            string city = null,
            string address = null,
            string contact = null,
            string email = null,
            bool? isAbroad = null,
            string description = null,
            string sorting = null,
            int maxResultCount = int.MaxValue,
            int skipCount = 0,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Takes the same filters as GetListAsync but no sorting or paging, and returns a long.
        /// </summary>
        Task<long> GetCountAsync(
            string filterText = null,
            string name = null,
            string alias = null,
            string city = null,
            string address = null,
            string contact = null,
            string email = null,
            bool? isAbroad = null,
            string description = null,
            CancellationToken cancellationToken = default);
    }
}
