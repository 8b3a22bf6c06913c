namespace Jalrinix.DeviceManagement.Suppliers
{
    /// <summary>
    /// Constants for suppliers: the default sort order.
    /// </summary>
    public static class SupplierConsts
    {
        public static string GetDefaultSorting(bool withEntityName)
        {
            return string.Concat(withEntityName ? "Supplier." : string.Empty, "Name asc");
        }
    }
}
