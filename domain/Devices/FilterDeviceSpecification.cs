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
        private readonly string _filter;

        public FilterDeviceSpecification(string filter)
        {
            _filter = filter;
        }

        public override Expression<Func<Device, bool>> ToExpression()
        {
            if (string.IsNullOrWhiteSpace(_filter))
            {
                return x => true;
            }

            var filter = _filter;
            return x => x.Name.Contains(filter) || x.Code.Contains(filter) || x.SerialNnumber.Contains(filter);
        }
    }
}
