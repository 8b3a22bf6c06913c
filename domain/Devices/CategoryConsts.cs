namespace Jalrinix.DeviceManagement.Devices
{
    /// <summary>
    /// Constants for device categories: the default sort order.
    /// </summary>
    public static class CategoryConsts
    {
        public static string GetDefaultSorting(bool withEntityName)
        {
            return string.Concat(withEntityName ? "DeviceCategory." : string.Empty, "Name asc");
        }
    }
}
