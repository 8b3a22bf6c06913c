using System;
using Volo.Abp.Domain.Entities;

namespace Jalrinix.DeviceManagement.Products
{
    /// <summary>
    /// An asset code attached to a product tree node, keyed by the node and the code.
    /// </summary>
    public class ProductTreeAsset : Entity
    {
        public virtual Guid ProductTreeId { get; set; }
        public virtual string AssetCode { get; set; }

        public override object[] GetKeys() => new object[] { ProductTreeId, AssetCode };
    }
}
