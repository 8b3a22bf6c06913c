using System;
using Volo.Abp.Domain.Entities.Auditing;

namespace Jalrinix.DeviceManagement.ProductTemplates
{
    /// <summary>
    /// A product template, rooted at a product tree template node.
    /// </summary>
    public class ProductTemplate : CreationAuditedAggregateRoot<Guid>
    {
        public virtual string ProductName { get; set; }
        public virtual Guid ProductTreeTemplateId { get; set; }
    }
}
