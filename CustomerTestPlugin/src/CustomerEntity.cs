/*
 * Simulates customer inserts: OnInsert picks a random Id, logs progress through AddInfo and pauses
 * briefly, then either fails or stores a CustomerData in DataBag under "Customers".
 */
using PluginBase;
using PluginBase.Models;
using System;
using System.Data;

namespace CustomerTestPlugin
{
    public class CustomerEntity : WebApiBase
    {
        public class CustomerData
        {
            public string Name { get; set; }
            public int Id { get; set; }
        }

        public CustomerEntity() : base("", "Customer", 1, true)
        {
        }

        protected override bool OnInsert(int iteration, IDbTransaction trx = null)
        {
            // Use Next to generate random Id and add info about insertion
            int id = new Random().Next(0, 1000);
            AddInfo($"Customer {iteration} inserting with Id '{id}'.");

            AddInfo($"Customer {iteration} processing...");
            System.Threading.Thread.Sleep(1);

            // Iterations divisible by ten fail before storing anything; iteration 20 returns
            // false, iteration 21 continues.
            if (iteration % 10 == 0) return false;
            AddInfo($"Customer {iteration} inserted.");
            DataBag.Set<CustomerData>("Customers", new CustomerData { Id = id, Name = "Customer" });
            return true;

        }
    }
}
