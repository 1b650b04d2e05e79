/*
 * Serves parameter entities from the shared in-memory EntityStore. The entity type is resolved on
 * each call from an entity name and an assembly name. Every public method first calls
 * GetEntityType, which throws ParametrableException when the name does not resolve or the type
 * does not implement IEntity. The store holds every kind of entity under its id alone, so reads
 * filter the whole store by type.
 */
using BlazorParameter.Back.Services.Interfaces;
using BlazorParameter.Commons.Exceptions;
using Nabu.Data;
using Nabu.Data.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Text.Json;
using System.Threading.Tasks;

namespace BlazorParameter.Back.Services.Implementations
{
    public class ParameterBackService : IParameterBackService
    {
        private EntityStore _entityStore;

        public ParameterBackService(EntityStore entityStore)
        {
            _entityStore = entityStore;
        }

        public Task<IEnumerable<object>> GetParameterEntities(string entityName, string assemblyName, ClaimsPrincipal user)
        {
            var type = GetEntityType(entityName, assemblyName);

            // Entities of other types share the store, so only instances of the resolved type are
            // kept; ToList takes a snapshot of the store.
            return Task.FromResult<IEnumerable<object>>(_entityStore.Values.Where(type.IsInstanceOfType).ToList<object>());
        }

        public IEnumerable<string> GetParameterHeader(string entityName, string assemblyName, ClaimsPrincipal user)
        {
            return GetEntityType(entityName, assemblyName).GetProperties().Select(p => p.Name);
        }

        public async Task<Dictionary<string, string>> GetSelectValues(string entityName, string assemblyName, string displayName, ClaimsPrincipal user)
        {
            var property = GetEntityType(entityName, assemblyName).GetProperty(displayName);
            var entities = await GetParameterEntities(entityName, assemblyName, user);

            // Maps each entity's id to the text of the chosen property, e.g. Country { Id "x",
            // Name "France" } with "Name" gives {"x": "France"}; a null property value maps to
            // null.
            return entities.Cast<IEntity>().ToDictionary(e => e.Id, e => property.GetValue(e)?.ToString());
        }

        public Task AddOrUpdate(string entityName, string assemblyName, string serializedObject, ClaimsPrincipal user)
        {
            var entity = (IEntity)JsonSerializer.Deserialize(serializedObject, GetEntityType(entityName, assemblyName), JsonSerializerOptions.Web);
            // An object sent without an Id is new and gets a Guid; one sent with an Id replaces
            // the entry stored under that id.
            entity.Id ??= Guid.NewGuid().ToString();
            _entityStore[entity.Id] = entity;

            return Task.CompletedTask;
        }

        public Task Delete(string entityName, string assemblyName, string entityId, ClaimsPrincipal user)
        {
            // Called only for its check of the type name; the removal itself goes by id alone, and
            // a missing id is ignored.
            GetEntityType(entityName, assemblyName);
            _entityStore.TryRemove(entityId, out _);

            return Task.CompletedTask;
        }

        private static Type GetEntityType(string entityName, string assemblyName)
        {
            // Expects the type's full name plus its assembly, e.g. "BlazorParameter.Tests.Country,
            // BlazorParameter.Tests".
            var type = Type.GetType($"{entityName}, {assemblyName}");
            if (type == null || !typeof(IEntity).IsAssignableFrom(type))
            {
                throw new ParametrableException($"Unknown parameter entity: {entityName}");
            }

            return type;
        }
    }
}
