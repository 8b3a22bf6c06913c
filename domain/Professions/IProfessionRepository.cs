/*
 * Declares storage for Profession entities with a name filter that lists a page of them or counts
 * them.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;

namespace Jalrinix.DeviceManagement.Professions
{
    /// <summary>
    /// Stores professions and lists or counts them by name.
    /// </summary>
    public interface IProfessionRepository : IRepository<Profession, Guid>
    {
        /// <summary>
        /// Passing no arguments asks for rows 0 to 999 with an empty filter.
        /// </summary>
        Task<List<Profession>> GetListAsync(string filter = "", int skipCount = 0, int maxResultCount = 1000, CancellationToken cancellationToken = default);

        /// <summary>
        /// Takes the same filter and paging arguments as GetListAsync.
        /// </summary>
        Task<int> GetCountAsync(string filter = "", int skipCount = 0, int maxResultCount = 1000, CancellationToken cancellationToken = default);
    }
}
