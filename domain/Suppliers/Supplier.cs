/*
 * A supplier, with one settable property for each field the supplier repository can filter on.
 */
using System;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.DeviceManagement.Suppliers
{
    /// <summary>
    /// A company that supplies devices.
    /// </summary>
    public class Supplier : AggregateRoot<Guid>
    {
        public virtual string Name { get; set; }
        public virtual string Alias { get; set; }
        public virtual string City { get; set; }
        public virtual string Address { get; set; }
        public virtual string Contact { get; set; }
        public virtual string Email { get; set; }
        /// <summary>
        /// A non-nullable bool, so a new supplier starts as not abroad.
        /// </summary>
        public virtual bool IsAbroad { get; set; }
        public virtual string Description { get; set; }
    }
}
