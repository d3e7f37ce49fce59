/*
 * Plain data holder for a named, described dataflow and the list of entities it contains.
 */
using System.Collections.Generic;

namespace WelriTia.Shared.Services.Connectivity.Dataflows
{
    class Dataflow
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public IList<Entity> Entities { get; set; }
    }
}
