/*
 * An entity that holds an uploaded file's name and its raw bytes.
 */
using Nabu.Data.Models;

namespace BlazorParameter.Back.Models
{
    public class ParameterDocument : IEntity
    {
        public string Id { get; set; }

        public string FileName { get; set; }

        public byte[] Content { get; set; }
    }
}
