// Stand-in for Nabu.Data's entity (served by no registry).
namespace Nabu.Data.Models
{
    public interface IEntity
    {
        string Id { get; set; }
    }
}
