// Stand-in for Microsoft.PowerBI.Api.Models: the Power BI REST resources the client reads.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Microsoft.PowerBI.Api.Models
{
    public class Dataflow
    {
        [JsonProperty("objectId")] public Guid ObjectId { get; set; }
        [JsonProperty("name")] public string Name { get; set; }
        [JsonProperty("description")] public string Description { get; set; }
    }

    public class Dataflows
    {
        [JsonProperty("value")] public List<Dataflow> Value { get; set; } = new List<Dataflow>();
    }

    public class Group
    {
        [JsonProperty("id")] public Guid Id { get; set; }
        [JsonProperty("name")] public string Name { get; set; }
    }
}
