using System;
using System.Data;

namespace PluginBase.Tests
{
    /// <summary>
    /// Records each iteration in the bag under "Iterations", then answers as the test says.
    /// </summary>
    internal class TestEntity : WebApiBase
    {
        private readonly Func<int, bool> _onInsert;

        public TestEntity(string url, bool connectToBD, Func<int, bool> onInsert)
            : base(url, "Test", 1, connectToBD)
        {
            _onInsert = onInsert;
        }

        protected override bool OnInsert(int iteration, IDbTransaction trx = null)
        {
            DataBag.Set("Iterations", iteration);
            return _onInsert(iteration);
        }
    }
}
