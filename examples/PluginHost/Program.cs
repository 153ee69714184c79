// Example host: does the part of the program that loads plug-ins, for the Customers group.
using System;
using System.Linq;
using CustomerTestPlugin;
using Newtonsoft.Json;
using PluginBase;
using PluginBase.Database;

namespace PluginHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 5)
            {
                Console.Error.WriteLine("usage: PluginHost NUM SERVER DATABASE USER PASSWORD");
                return 2;
            }

            var group = new Customers();
            var dataBag = new DataBag();
            var connection = new ConnectionDto
            {
                Server = args[1],
                Database = args[2],
                User = args[3],
                Password = args[4],
                IntegratedSecurity = "false"
            };
            foreach (var entity in group.Entities.OrderBy(e => e.Order))
            {
                entity.Num = int.Parse(args[0]);
                entity.Connection = connection;
                entity.AddInfo = Console.WriteLine;
                entity.AddError = Console.Error.WriteLine;
                var ok = entity.Insert(dataBag);
                Console.WriteLine($"{entity.Name}: {(ok ? "succeeded" : "failed")}, {entity.NumInserted} of {entity.Num} inserted");
            }

            Console.WriteLine(JsonConvert.SerializeObject(group, Formatting.Indented));
            Console.WriteLine(dataBag.ToString());
            return 0;
        }
    }
}
