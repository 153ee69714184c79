/*
 * Keeps named JSON arrays in a JObject: Set appends each value as a token, creating the array on
 * first use, and Get returns the array's items, raw or deserialized to T, or null for an unknown
 * key.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PluginBase.Interfaces;

namespace PluginBase
{
    public class DataBag : JObject, IDataBag
    {
        /// <summary>
        /// Static, so every bag shares this one lock for Set.
        /// </summary>
        private static readonly object _lock = new object();

        public DataBag()
        {
        }

        public IEnumerable<T> Get<T>(string key)
        {
            if (ContainsKey(key))
            {
                // Each token is turned back into JSON text and then parsed again as T.
                return Get(key).Select(x => JsonConvert.DeserializeObject<T>(x.ToString()))
                    .ToList();
            }

            return null;
        }

        public IEnumerable<JToken> Get(string key)
        {
            if (ContainsKey(key))
            {
                return this[key].Value<JArray>().ToList();
            }

            return null;
        }

        public void Set<T>(string key, T value)
        {
            lock (_lock)
            {
                if (!ContainsKey(key))
                {
                    this[key] = new JArray();
                }
                (this[key] as JArray).Add(JToken.FromObject(value));
            }
        }
    }
}
