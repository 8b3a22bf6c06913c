/*
 * Declares product level storage with a filtered page and count.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.DeviceManagement.Products
{
    /// <summary>
    /// Stores product levels.
    /// </summary>
    public interface IProductLevelRepository : IRepository<ProductLevel, Guid>
    {
        Task<List<ProductLevel>> GetListAsync(string filter = "", int skipCount = 0, int maxResultCount = 1000, CancellationToken cancellationToken = default);

        /// <summary>
        /// The count also takes skipCount and maxResultCount, with the same 0 and 1000 defaults as
        /// the list, so both calls can be given identical arguments.
        /// </summary>
        Task<int> GetCountAsync(string filter = "", int skipCount = 0, int maxResultCount = 1000, CancellationToken cancellationToken = default);
    }
}
