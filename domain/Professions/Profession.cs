/*
 * A profession, identified by a Guid.
 */
using System;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.DeviceManagement.Professions
{
    /// <summary>
    /// A profession.
    /// </summary>
    public class Profession : AggregateRoot<Guid>
    {
        /// <summary>
        /// Holds the profession's name.
        /// </summary>
        public virtual string Name { get; set; }
    }
}
