/*
 * Contract for a named, ordered group of entities within a supergroup.
 */
namespace PluginBase.Interfaces
{
    public interface IGroupPlugin
    {
        string GroupName { get; }

        string SuperGroupName { get; set; }

        int Order { get; set; }

        IEntity[] Entities { get; set; }
    }
}
