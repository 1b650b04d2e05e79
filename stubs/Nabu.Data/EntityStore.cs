// Stand-in for Nabu.Data's data layer (served by no registry): the entities in memory, by id.
using Nabu.Data.Models;
using System.Collections.Concurrent;

namespace Nabu.Data
{
    public class EntityStore : ConcurrentDictionary<string, IEntity>
    {
    }
}
