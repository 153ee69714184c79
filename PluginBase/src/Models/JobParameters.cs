using System.Collections.Generic;

namespace PluginBase.Models
{
    /// <summary>
    /// Settings of a group's job, each kept under its parameter key.
    /// </summary>
    public class JobParameters
    {
        public enum EnumParameters
        {
            TransactionType
        }

        public enum TransactionType
        {
            Bulk
        }

        private readonly Dictionary<EnumParameters, object> _values = new Dictionary<EnumParameters, object>();

        public void Set(EnumParameters key, object value)
        {
            _values[key] = value;
        }
    }
}
