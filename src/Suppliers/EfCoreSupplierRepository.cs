/*
 * Searches and counts suppliers for the device-management context. The list and the count both run
 * the same ApplyFilter, so a page and its total agree on which rows match. The list then sorts by
 * a dynamic LINQ string from the caller, or by a default, and pages the result. Every filter is
 * optional, and a null or blank one adds no condition.
 */
using Jalrinix.DeviceManagement.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Threading;
using System.Threading.Tasks;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.Domain.Repositories.EntityFrameworkCore;
using Volo.Abp.EntityFrameworkCore;

namespace Jalrinix.DeviceManagement.Suppliers
{
    public class EfCoreSupplierRepository : EfCoreRepository<DeviceManagementDbContext, Supplier, Guid>, ISupplierRepository
    {
        public EfCoreSupplierRepository(IDbContextProvider<DeviceManagementDbContext> dbContextProvider)
            : base(dbContextProvider)
        {

        }

        public async Task<List<Supplier>> GetListAsync(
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
            CancellationToken cancellationToken = default)
        {
            // Filtering comes before ordering and paging, so skip and take apply only to the
            // matching rows.
            var query = ApplyFilter(await GetQueryableAsync(), filterText, name, alias, city, address, contact, email, isAbroad, description);
            // System.Linq.Dynamic.Core parses sorting as a property expression such as "Name
            // desc". A blank value falls back to the default from SupplierConsts.
            query = string.IsNullOrWhiteSpace(sorting) ? query.OrderBy(SupplierConsts.GetDefaultSorting(false)) : query.OrderBy(sorting);
            // The defaults skip nothing and take int.MaxValue, so with no paging arguments every
            // match is returned.
            return await query.PageBy(skipCount, maxResultCount).ToListAsync(cancellationToken);
        }

        public async Task<long> GetCountAsync(
            string filterText = null,
            string name = null,
            string alias = null,
            string city = null,
            string address = null,
            string contact = null,
            string email = null,
            bool? isAbroad = null,
            string description = null,
            CancellationToken cancellationToken = default)
        {
            // Counts with no sorting or paging, which gives the total that the list pages through.
            var query = ApplyFilter(await GetDbSetAsync(), filterText, name, alias, city, address, contact, email, isAbroad, description);
            return await query.LongCountAsync(GetCancellationToken(cancellationToken));
        }

        /// <summary>
        /// Each WhereIf adds its predicate only when its condition holds, and the added predicates
        /// combine with AND.
        /// </summary>
        protected virtual IQueryable<Supplier> ApplyFilter(
            IQueryable<Supplier> query,
            string filterText,
            string name = null,
            string alias = null,
            string city = null,
            string address = null,
            string contact = null,
            string email = null,
            bool? isAbroad = null,
            string description = null)
        {
            // filterText is a free search: a row passes if any of the seven text columns contains
            // it. Example: filterText "steel" with city "Lyon" keeps rows that mention steel in
            // any of those columns and whose City contains Lyon.
            return query
                    .WhereIf(!string.IsNullOrWhiteSpace(filterText), e => e.Name.Contains(filterText) || e.Alias.Contains(filterText) || e.City.Contains(filterText) || e.Address.Contains(filterText) || e.Contact.Contains(filterText) || e.Email.Contains(filterText) || e.Description.Contains(filterText))
                    .WhereIf(!string.IsNullOrWhiteSpace(name), e => e.Name.Contains(name))
                    .WhereIf(!string.IsNullOrWhiteSpace(alias), e => e.Alias.Contains(alias))
                    .WhereIf(!string.IsNullOrWhiteSpace(city), e => e.City.Contains(city))
                    .WhereIf(!string.IsNullOrWhiteSpace(address), e => e.Address.Contains(address))
                    .WhereIf(!string.IsNullOrWhiteSpace(contact), e => e.Contact.Contains(contact))
                    .WhereIf(!string.IsNullOrWhiteSpace(email), e => e.Email.Contains(email))
                    .WhereIf(isAbroad.HasValue, e => e.IsAbroad == isAbroad)
                    .WhereIf(!string.IsNullOrWhiteSpace(description), e => e.Description.Contains(description));
        }
    }
}
