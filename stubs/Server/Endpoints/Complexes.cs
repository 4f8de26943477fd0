// Stand-in for the DorraVex backend: what a complex's page needs beyond the cards, finishes,
// webcams, presentations, reservations and commissions that SearchObjects.cs serves: the tree of
// its documents (folders and files), for flats and for commercial premises, and the flats' documents
// as one text page.
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace DorraVex.Server
{
    public static partial class Endpoints
    {
        static partial void MapComplexes(Api api)
        {
            api.Open("getObjectDocumentsNative", request => Documents(api, request, false));
            api.Open("getCommercialObjectDocumentsNative", request => Documents(api, request, true));
            api.Open("getObjectDocuments", request =>
            {
                var complex = ComplexOf(api, request.Number("objectId"));
                var documents = api.Table("documents").OfType<JsonObject>()
                    .Where(document => Long(document["complex_id"]) == Long(complex["id"]) && !Bool(document["commercial"])).ToList();
                string FullTitle(JsonObject document)
                {
                    var parent = documents.FirstOrDefault(item => Long(item["id"]) == (Long(document["parent_id"]) ?? 0));
                    return parent == null ? Str(document["title"]) : $"{FullTitle(parent)} / {Str(document["title"])}";
                }
                return HtmlPage($"Документы {ComplexName(complex)}", documents.Where(document => Str(document["href"]) != null)
                    .Select(document => $"{FullTitle(document)}: {FileUrl(request, Str(document["href"]))}"));
            });
        }

        /// <summary>
        /// The complex's documents for flats or for premises, as one flat list linked by
        /// parent_id; a file is titled with its extension and links to getFile.
        /// </summary>
        private static JsonArray Documents(Api api, ApiRequest request, bool commercial)
        {
            var complex = ComplexOf(api, request.Number("objectId"));
            return new JsonArray(api.Table("documents").OfType<JsonObject>()
                .Where(document => Long(document["complex_id"]) == Long(complex["id"]) && Bool(document["commercial"]) == commercial)
                .Select(document =>
                {
                    var file = Str(document["href"]);
                    return (JsonNode)new JsonObject
                    {
                        ["id"] = Long(document["id"]),
                        ["title"] = file == null ? Str(document["title"]) : Str(document["title"]) + Path.GetExtension(file),
                        ["parent_id"] = Long(document["parent_id"]) ?? 0,
                        ["type"] = file == null ? "folder" : "file",
                        ["href"] = FileUrl(request, file)
                    };
                }).ToArray());
        }
    }
}
