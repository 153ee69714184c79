using System.Linq;
using CustomerTestPlugin;
using Xunit;

namespace PluginBase.Tests
{
    public class DataBagTests
    {
        [Fact]
        public void SetAppendsUnderKeyAndGetReadsBack()
        {
            var bag = new DataBag();
            bag.Set("Customers", new CustomerEntity.CustomerData { Id = 7, Name = "A" });
            bag.Set("Customers", new CustomerEntity.CustomerData { Id = 7, Name = "A" });
            bag.Set("Other", 5);

            var customers = bag.Get<CustomerEntity.CustomerData>("Customers").ToList();
            Assert.Equal(2, customers.Count);
            Assert.All(customers, c => Assert.Equal((7, "A"), (c.Id, c.Name)));
            Assert.Equal(new[] { 5 }, bag.Get("Other").Select(t => (int)t));
            Assert.Null(bag.Get("Missing"));
            Assert.Null(bag.Get<int>("Missing"));
        }
    }
}
