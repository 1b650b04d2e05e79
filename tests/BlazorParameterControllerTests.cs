/*
 * Drives BlazorParameterController directly, with no HTTP server, against an EntityStore built
 * from a service collection. The entity test adds an entity, reads back its generated id, updates
 * it and checks the list, select and header results as JSON. It then deletes the entity and checks
 * that an unknown type is rejected. The document test uploads, downloads and deletes a file.
 */
using BlazorParameter.AspNet;
using BlazorParameter.AspNet.Extents;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Nabu.Data;
using Nabu.Data.Models;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using Xunit;

namespace BlazorParameter.Tests
{
    public class Country : IEntity
    {
        public string Id { get; set; }

        public string Name { get; set; }
    }

    public class BlazorParameterControllerTests
    {
        private const string Entity = "BlazorParameter.Tests.Country";
        private const string Assembly = "BlazorParameter.Tests";

        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own provider and an
        /// empty store.
        /// </summary>
        private BlazorParameterController _controller = new ServiceCollection().AddSingleton<EntityStore>()
            .RegisterBlazorParameterBackService().BuildServiceProvider().GetRequiredService<BlazorParameterController>();

        private static string Body(IActionResult result)
        {
            var value = ((JsonResult)result).Value;
            // Serializes against the value's runtime type with default options, which keep
            // property names as written, hence "Id" and "Name" in the expected strings.
            return JsonSerializer.Serialize(value, value.GetType());
        }

        private async Task<string> List() => Body(await _controller.GetParameterEntitiesData(Entity, Assembly));

        [Fact]
        public async Task Entities()
        {
            await _controller.AddOrUpdate(Entity, Assembly, "{\"Name\":\"Fr\"}");
            // The first add sends no Id, so the generated id is read from the listed JSON.
            var id = JsonDocument.Parse(await List()).RootElement[0].GetProperty("Id").GetString();
            await _controller.AddOrUpdate(Entity, Assembly, $"{{\"Id\":\"{id}\",\"Name\":\"France\"}}");

            // Resending with that id updated the entry in place, so the list still holds exactly
            // one entity.
            Assert.Equal($"[{{\"Id\":\"{id}\",\"Name\":\"France\"}}]", await List());
            Assert.Equal($"{{\"{id}\":\"France\"}}", Body(await _controller.GetSelectValues(Entity, Assembly, "Name")));
            Assert.Equal("[\"Id\",\"Name\"]", Body(await _controller.GetParameterHeaderData(Entity, Assembly)));
            await _controller.Delete(Entity, Assembly, id);
            Assert.Equal("[]", await List());
            // An entity name that does not resolve to a type comes back as a bad request.
            Assert.IsType<BadRequestObjectResult>(await _controller.GetParameterEntitiesData("Unknown", Assembly));
        }

        [Fact]
        public async Task Documents()
        {
            var file = new FormFile(new MemoryStream(new byte[] { 1, 2, 3 }), 0, 3, "file", "a.txt");
            var id = ((JsonResult)await _controller.AddDocument(file, Entity, Assembly)).Value.ToString();
            var result = (FileContentResult)await _controller.GetDocument(id);

            Assert.Equal("a.txt", result.FileDownloadName);
            Assert.Equal(new byte[] { 1, 2, 3 }, result.FileContents);
            await _controller.DeleteDocument(id);
            // Once the document is deleted, fetching the same id is answered with a bad request.
            Assert.IsType<BadRequestObjectResult>(await _controller.GetDocument(id));
        }
    }
}
