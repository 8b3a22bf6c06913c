// Stand-in for the package Volo.Abp.EntityFrameworkCore (not served here): the table prefix and schema
// that a module's model configuration maps its tables with.
namespace Volo.Abp.EntityFrameworkCore.Modeling
{
    public class AbpModelBuilderConfigurationOptions
    {
        public string TablePrefix { get; set; }

        public string Schema { get; set; }

        public AbpModelBuilderConfigurationOptions(string tablePrefix = "", string schema = null)
        {
            TablePrefix = tablePrefix;
            Schema = schema;
        }
    }
}
