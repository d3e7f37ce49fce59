// Stand-in for the Analysis Services client libraries: declares their namespaces.
namespace Microsoft.AnalysisServices { }
namespace Microsoft.AnalysisServices.Core { }
namespace Microsoft.AnalysisServices.Authentication { }
namespace Microsoft.AnalysisServices.Tabular { }
namespace Microsoft.AnalysisServices.Tabular.Extensions { }
namespace Microsoft.AnalysisServices.Tabular.Serialization { }
namespace Microsoft.AnalysisServices.Tabular.Tmdl { }
