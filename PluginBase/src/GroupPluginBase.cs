/*
 * Base for a plugin group that names itself and its supergroup and holds an order and its
 * entities. Each instance starts with its own JobParameters.
 */
using PluginBase.Interfaces;
using PluginBase.Models;

namespace PluginBase
{
    public abstract class GroupPluginBase : IGroupPlugin
    {
        public string GroupName { get; set;  }

        public string SuperGroupName { get; set;  }

        public int Order { get; set; }

        public IEntity[] Entities { get; set; }

        public JobParameters Parameters { get; } = new JobParameters();

        protected GroupPluginBase(string groupName, string superGroupName, int order)
        {
            GroupName = groupName;
            SuperGroupName = superGroupName;
            Order = order;
        }
    }
}
