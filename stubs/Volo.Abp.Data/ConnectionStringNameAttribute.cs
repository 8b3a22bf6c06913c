// Stand-in for the package Volo.Abp.Data (not served here): names the connection string a DbContext uses.
using System;

namespace Volo.Abp.Data
{
    /// <summary>
    /// The name under ConnectionStrings that a DbContext reads its connection string from.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
    public class ConnectionStringNameAttribute : Attribute
    {
        public string Name { get; }

        public ConnectionStringNameAttribute(string name)
        {
            Name = name;
        }
    }
}
