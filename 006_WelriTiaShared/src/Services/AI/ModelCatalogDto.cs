using System.Collections.Generic;

namespace WelriTia.Shared.Services.AI
{
    /// <summary>
    /// The model catalog as the catalog service sends it: the models offered for each provider.
    /// </summary>
    internal sealed class ModelCatalogDto
    {
        public List<ModelCatalogProviderDto> Providers { get; set; }
    }

    internal sealed class ModelCatalogProviderDto
    {
        /// <summary>The provider's name, matched against the AIProvider members.</summary>
        public string Name { get; set; }
        public List<ModelCatalogModelDto> Models { get; set; }
    }

    internal sealed class ModelCatalogModelDto
    {
        public string Id { get; set; }
        /// <summary>True for the model to pre-select.</summary>
        public bool Default { get; set; }
        public bool Deprecated { get; set; }
        public int? ContextWindow { get; set; }
        public int? MaxOutputTokens { get; set; }
    }
}
