/*
 * Keeps uploaded files as ParameterDocument entities in the same EntityStore as the parameter
 * entities, each under a new Guid. It returns them by that id and removes them by that id.
 */
using BlazorParameter.Back.Models;
using BlazorParameter.Back.Services.Interfaces;
using BlazorParameter.Commons.Exceptions;
using Nabu.Data;
using Nabu.Data.Models;
using System;
using System.IO;
using System.Security.Claims;
using System.Threading.Tasks;

namespace BlazorParameter.Back.Services.Implementations
{
    public class ParameterDocumentService : IParameterDocumentService
    {
        private EntityStore _entityStore;

        public ParameterDocumentService(EntityStore entityStore)
        {
            _entityStore = entityStore;
        }

        public async Task<IEntity> AddDocument(string fileName, string contentType, Stream data, string entityName, string assemblyName, ClaimsPrincipal user)
        {
            using var content = new MemoryStream();
            // The whole stream is copied into memory so the stored bytes stay readable after the
            // caller's stream is closed.
            await data.CopyToAsync(content);
            var document = new ParameterDocument { Id = Guid.NewGuid().ToString(), FileName = fileName, Content = content.ToArray() };
            _entityStore[document.Id] = document;

            return document;
        }

        public Task<Tuple<string, byte[]>> GetDocument(string idDocument, ClaimsPrincipal user)
        {
            // An id that belongs to an entity that is not a document is rejected just like an id
            // that is missing.
            if (!_entityStore.TryGetValue(idDocument, out var entity) || entity is not ParameterDocument document)
            {
                throw new ParametrableException($"Unknown document: {idDocument}");
            }

            return Task.FromResult(Tuple.Create(document.FileName, document.Content));
        }

        public Task DeleteDocument(string idDocument, ClaimsPrincipal user)
        {
            // Removes whatever entity has this id, with no type check; a missing id is ignored.
            _entityStore.TryRemove(idDocument, out _);

            return Task.CompletedTask;
        }
    }
}
