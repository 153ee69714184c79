/*
 * Contract for a keyed store: Set adds values under a key, and Get reads them back.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace PluginBase.Interfaces
{
    public interface IDataBag
    {
        IEnumerable<JToken> Get(string key);

        IEnumerable<T> Get<T>(string key);

        void Set<T>(string key, T value);
    }
}
