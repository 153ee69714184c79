/*
 * Contract for an insertable entity whose Insert runs against a shared data bag. The connection,
 * the callbacks, the group order and the database flag are marked JsonIgnore.
 */
using PluginBase.Database;
using System;
using Newtonsoft.Json;

namespace PluginBase.Interfaces
{
    public interface IEntity
    {
        int Num { get; set; }

        string Name { get; }

        int Order { get; set; }

        string Description { get; set; }

        int NumInserted { get; }

        [JsonIgnore]
        ConnectionDto Connection { get; set; }

        [JsonIgnore]
        Action<string> AddInfo { get; set; }

        [JsonIgnore]
        Action<string> AddError { get; set; }

        bool Insert(IDataBag dataBag);

        [JsonIgnore]
        int OrderGroup { get; set; }

        [JsonIgnore]
        bool ConnectToBD { get; }
    }
}
