/*
 * Contract for storing an uploaded stream as a document, fetching its file name and bytes by id,
 * and deleting it, with each call carrying the requesting user.
 */
using Nabu.Data.Models;
using System;
using System.IO;
using System.Security.Claims;
using System.Threading.Tasks;

namespace BlazorParameter.Back.Services.Interfaces
{
    public interface IParameterDocumentService
    {
        Task<IEntity> AddDocument(string fileName, string contentType, Stream data, string entityName, string assemblyName, ClaimsPrincipal user);

        Task<Tuple<string, byte[]>> GetDocument(string idDocument, ClaimsPrincipal user);

        Task DeleteDocument(string idDocument, ClaimsPrincipal user);
    }
}
