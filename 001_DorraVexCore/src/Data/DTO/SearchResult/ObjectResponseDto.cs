/*
 * Wraps the single ObjectDto returned for an object request.
 */
using System;

namespace DorraVex.Core.Data.DTO.SearchResult
{
    public sealed class ObjectResponseDto
    {
        public ObjectDto Object { get; set; }
    }
}
