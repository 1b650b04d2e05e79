/*
 * Exposes HTTP endpoints under api/BlazorParameter that let a client list, read, save and delete
 * parameter entities, and upload, download or delete attached documents. Each action forwards its
 * query, route or body values, plus the request's User, to one of two injected services that do
 * the actual work. Actions wrapped in try blocks turn a ParametrableException into a 400 carrying
 * only its message, and any other exception into a 500.
 */
using BlazorParameter.Back.Services.Interfaces;
using BlazorParameter.Commons.Exceptions;
using ErrorHandler.Abstractions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Threading.Tasks;

namespace BlazorParameter.AspNet
{
    /// <summary>
    /// The [controller] token resolves to the class name without "Controller", so every route below
    /// starts with api/BlazorParameter.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    public class BlazorParameterController : Controller
    {
        /// <summary>
        /// Serves every entity endpoint: listing, header, select values, save and delete.
        /// </summary>
        private IParameterBackService _parameterBackService;
        /// <summary>
        /// Serves the three document endpoints.
        /// </summary>
        private IParameterDocumentService _parameterDocumentService;

        /// <summary>
        /// Both services come from DI; RegisterBlazorParameterBackService registers them as scoped,
        /// so they live for one request.
        /// </summary>
        public BlazorParameterController(IParameterBackService parameterBackService, IParameterDocumentService parameterDocumentService)
        {
            _parameterBackService = parameterBackService;
            _parameterDocumentService = parameterDocumentService;
        }

        [HttpGet]
        [Authorize]
        [Route("GetParameterEntitiesData")]
        public async Task<IActionResult> GetParameterEntitiesData([FromQuery] string entityName, [FromQuery] string assemblyName)
        {
            try
            {
                // User is the ClaimsPrincipal of the authenticated request, passed along so the
                // service receives the caller's identity.
                var result = await _parameterBackService.GetParameterEntities(entityName, assemblyName, User);

                return Json(result);
            }
            catch (ParametrableException ex)
            {
                // A ParametrableException is answered as a caller error, and only its message is
                // sent back, not the stack or inner details.
                return BadRequest(new ErrorData(ex.Message, true));
            }
            catch (Exception ex)
            {
                // Any other failure becomes a 500, with the whole exception handed to ErrorData.
                return StatusCode(500, new ErrorData(ex));
            }
        }

        [HttpGet]
        [Authorize]
        [Route("GetParameterHeaderData")]
        public async Task<IActionResult> GetParameterHeaderData([FromQuery] string entityName, [FromQuery] string assemblyName)
        {
            try
            {
                // Called without await, so GetParameterHeader returns its result directly and Json
                // serializes that value.
                var result = _parameterBackService.GetParameterHeader(entityName, assemblyName, User);

                return Json(result);
            }
            catch (ParametrableException ex)
            {
                return BadRequest(new ErrorData(ex.Message, true));
            }
            catch (Exception ex)
            {
                return StatusCode(500, new ErrorData(ex));
            }
        }

        [HttpGet]
        [Authorize]
        [Route("GetSelectValues")]
        public async Task<IActionResult> GetSelectValues([FromQuery] string entityName, [FromQuery] string assemblyName, [FromQuery] string displayName)
        {
            try
            {
                // displayName is passed through unchanged with the entity and assembly names.
                var result = await _parameterBackService.GetSelectValues(entityName, assemblyName, displayName, User);

                return Json(result);
            }
            catch (ParametrableException ex)
            {
                return BadRequest(new ErrorData(ex.Message, true));
            }
            catch (Exception ex)
            {
                return StatusCode(500, new ErrorData(ex));
            }
        }

        [HttpPost]
        [Authorize]
        [Route("AddOrUpdate")]
        public async Task<IActionResult> AddOrUpdate([FromQuery] string entityName, [FromQuery] string assemblyName, [FromBody] string serializedObject)
        {
            try
            {
                // serializedObject is bound from the request body as one plain string, so the
                // client must post the serialized entity as a JSON string value; the service gets
                // that text as-is.
                await _parameterBackService.AddOrUpdate(entityName, assemblyName, serializedObject, User);

                // Returns an empty 200, so the client gets no id or updated entity back.
                return Ok();
            }
            catch (ParametrableException ex)
            {
                return BadRequest(new ErrorData(ex.Message, true));
            }
            catch (Exception ex)
            {
                return StatusCode(500, new ErrorData(ex));
            }
        }

        [HttpDelete]
        [Authorize]
        [Route("Delete")]
        public async Task<IActionResult> Delete([FromQuery] string entityName, [FromQuery] string assemblyName, [FromQuery] string entityId)
        {
            try
            {
                await _parameterBackService.Delete(entityName, assemblyName, entityId, User);

                return Ok();
            }
            catch (ParametrableException ex)
            {
                return BadRequest(new ErrorData(ex.Message, true));
            }
            catch (Exception ex)
            {
                return StatusCode(500, new ErrorData(ex));
            }
        }

        [HttpPost]
        [Authorize]
        [Route("AddDocument/{entityName}/{assemblyName}")]
        public async Task<IActionResult> AddDocument(IFormFile file, string entityName, string assemblyName)
        {
            // Every upload is stored with this generic binary type, whatever the file's real type
            // is.
            var contentType = "application/octet-stream";

            Nabu.Data.Models.IEntity document;
            // The stream is disposed when this block ends, so AddDocument must finish reading it
            // before its task completes.
            using (var data = file.OpenReadStream())
            {
                document = await _parameterDocumentService.AddDocument(file.FileName, contentType, data, entityName, assemblyName, User);
            }

            // Only the new entity's Id is returned; the client needs it later for GetDocument or
            // DeleteDocument.
            return Json(document.Id);
        }

        [HttpGet]
        [Authorize]
        [Route("GetDocument")]
        public async Task<IActionResult> GetDocument(string idDocument)
        {
            try
            {
                // The tuple's Item1 becomes the download file name and Item2 the file content.
                var fileData = await _parameterDocumentService.GetDocument(idDocument, User);
                var contentType = "application/octet-stream";

                // Passing a file name makes the response an attachment download rather than inline
                // content.
                return File(fileData.Item2, contentType, fileData.Item1);
            }
            catch (ParametrableException ex)
            {
                return BadRequest(new ErrorData(ex.Message, true));
            }
            catch (Exception ex)
            {
                return StatusCode(500, new ErrorData(ex));
            }
        }

        [HttpDelete]
        [Authorize]
        [Route("DeleteDocument")]
        public async Task<IActionResult> DeleteDocument(string idDocument)
        {
            try
            {
                await _parameterDocumentService.DeleteDocument(idDocument, User);

                return Ok();
            }
            catch (ParametrableException ex)
            {
                return BadRequest(new ErrorData(ex.Message, true));
            }
            catch (Exception ex)
            {
                return StatusCode(500, new ErrorData(ex));
            }
        }
    }
}
