/*
 * Builds a plugin group whose only entity is CustomerEntity and sets the group's transaction type
 * parameter to Bulk.
 */
using PluginBase;
using PluginBase.Interfaces;
using PluginBase.Models;

namespace CustomerTestPlugin
{
    public class Customers : GroupPluginBase
    {
        public Customers()
            : base("Customers", "Sales", 1)
        {
            Entities = new IEntity[] { new CustomerEntity() };
            Parameters.Set(JobParameters.EnumParameters.TransactionType, JobParameters.TransactionType.Bulk);
        }
    }
}
