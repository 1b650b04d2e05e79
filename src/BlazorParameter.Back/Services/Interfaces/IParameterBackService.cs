/*
 * Contract for listing parameter entities, naming their properties, building id-to-display-value
 * maps, and adding, updating or deleting entities. Each type is named by an entity name and an
 * assembly name, and each call carries the requesting user.
 */
using System.Collections.Generic;
using System.Security.Claims;
using System.Threading.Tasks;

namespace BlazorParameter.Back.Services.Interfaces
{
    public interface IParameterBackService
    {
        Task<IEnumerable<object>> GetParameterEntities(string entityName, string assemblyName, ClaimsPrincipal user);

        IEnumerable<string> GetParameterHeader(string entityName, string assemblyName, ClaimsPrincipal user);

        Task<Dictionary<string, string>> GetSelectValues(string entityName, string assemblyName, string displayName, ClaimsPrincipal user);

        Task AddOrUpdate(string entityName, string assemblyName, string serializedObject, ClaimsPrincipal user);

        Task Delete(string entityName, string assemblyName, string entityId, ClaimsPrincipal user);
    }
}
