using System;
using System.Linq.Expressions;
using Volo.Abp.Specifications;

namespace Jalrinix.DeviceManagement.Devices
{
    /// <summary>
    /// Matches devices whose name, code or serial number contains the text; blank text matches all.
    /// </summary>
    public class FilterDeviceSpecification : Specification<Device>
    {
        public string Filter { get; }

        public FilterDeviceSpecification(string filter)
        {
            Filter = filter;
        }

        public override Expression<Func<Device, bool>> ToExpression()
        {
            if (string.IsNullOrWhiteSpace(Filter))
            {
                return x => true;
            }

            var filter = Filter;
            return x => x.Name.Contains(filter) || x.Code.Contains(filter) || x.SerialNnumber.Contains(filter);
        }
    }
}
