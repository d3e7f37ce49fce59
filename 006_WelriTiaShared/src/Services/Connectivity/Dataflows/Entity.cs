/*
 * Plain data holder for a named, described entity and the list of typed attributes it has.
 */
using System.Collections.Generic;

namespace WelriTia.Shared.Services.Connectivity.Dataflows
{
    class Entity
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public IList<EntityAttribute> Attributes { get; set; }
    }
}
