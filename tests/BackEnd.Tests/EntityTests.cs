using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace PluginBase.Tests
{
    public class EntityTests
    {
        [Fact]
        public void InsertWithoutDatabaseRunsNumIterationsAndCountsTrueOnes()
        {
            var bag = new DataBag();
            var info = new List<string>();
            var errors = new List<string>();
            var entity = new TestEntity("", false, i => i % 2 == 0) { Num = 5, AddInfo = info.Add, AddError = errors.Add };

            Assert.True(entity.Insert(bag));
            Assert.Equal(3, entity.NumInserted);
            Assert.Equal(new[] { 0, 1, 2, 3, 4 }, bag.Get<int>("Iterations"));
            Assert.Equal(Enumerable.Range(1, 5).Select(i => $"Insert Test - Iteration: {i}"), info);
            Assert.Empty(errors);
        }

        [Fact]
        public void InsertWithoutDatabaseStopsAtAnExceptionAndReportsIt()
        {
            var bag = new DataBag();
            var errors = new List<string>();
            var entity = new TestEntity("", false, i => i < 2 ? true : throw new InvalidOperationException("boom"))
            {
                Num = 5, AddInfo = _ => { }, AddError = errors.Add
            };

            Assert.False(entity.Insert(bag));
            Assert.Equal(2, entity.NumInserted);
            Assert.Equal(new[] { 0, 1, 2 }, bag.Get<int>("Iterations"));
            Assert.StartsWith("Insert Test - System.InvalidOperationException: boom", Assert.Single(errors));
        }
    }
}
