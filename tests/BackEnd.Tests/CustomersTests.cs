using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CustomerTestPlugin;
using PluginBase.Database;
using PluginBase.Interfaces;
using Xunit;

namespace PluginBase.Tests
{
    /// <summary>
    /// Runs entities against the SQL Server stand-in, set up as the example host sets them up.
    /// </summary>
    public class CustomersTests
    {
        private readonly StringWriter _log = new StringWriter();

        private readonly List<string> _info = new List<string>();

        private readonly List<string> _errors = new List<string>();

        private bool Insert(IEntity entity, IDataBag bag, int num, int port)
        {
            entity.Num = num;
            entity.Connection = new ConnectionDto
            {
                Server = $"127.0.0.1,{port}", Database = "Sales", User = "seeder", Password = "secret", IntegratedSecurity = "false"
            };
            entity.AddInfo = _info.Add;
            entity.AddError = e => _errors.Add($"{e} | stand-in: {_log}");
            return entity.Insert(bag);
        }

        [Fact]
        public void CustomersInsertsEveryIterationButTheTenthsInOneCommittedTransaction()
        {
            var port = SqlServerStandIn.Program.Listen(0, TextWriter.Synchronized(_log));
            var bag = new DataBag();
            var entity = new Customers().Entities.Single();

            Assert.True(Insert(entity, bag, 25, port), string.Join("\n", _errors));
            Assert.Equal(22, entity.NumInserted);
            var customers = bag.Get<CustomerEntity.CustomerData>("Customers").ToList();
            Assert.Equal(22, customers.Count);
            Assert.All(customers, c => Assert.True(c.Name == "Customer" && c.Id >= 0 && c.Id <= 999));
            Assert.Matches("login: user 'seeder', database 'Sales'\nbegin: transaction (\\d+)\ncommit: transaction \\1\n$", _log.ToString());
        }

        [Fact]
        public void InsertFailsWithoutRunningWhenNoServerListens()
        {
            var bag = new DataBag();

            Assert.False(Insert(new Customers().Entities.Single(), bag, 25, WebApiBaseTests.FreePort()));
            Assert.StartsWith("Open Connection: ", Assert.Single(_errors));
            Assert.Empty(_info);
            Assert.Null(bag.Get("Customers"));
        }

        [Fact]
        public void InsertRollsBackTheTransactionWhenAnIterationThrows()
        {
            var port = SqlServerStandIn.Program.Listen(0, TextWriter.Synchronized(_log));
            var entity = new TestEntity("", true, i => i < 2 ? true : throw new InvalidOperationException("boom"));

            Assert.False(Insert(entity, new DataBag(), 5, port));
            var error = Assert.Single(_errors);
            Assert.StartsWith("Insert Test - System.InvalidOperationException: boom", error);
            Assert.Matches("begin: transaction (\\d+)\nrollback: transaction \\1\n$", error);
        }
    }
}
