// Stand-in for Dax.Formatter.AnalysisServices: the kinds of Analysis Services server a request
// reports. Edition, mode and location use the names of the Analysis Services server enums, from
// which the callers parse them.
namespace Dax.Formatter.AnalysisServices
{
    public enum ServerType
    {
        AzureAs,
        PowerBiDesktop,
        PowerBiReportServer,
        PowerPivot,
        Ssas,
        SsasTabularVM,
        SsdtWorkspace,
        Xmla,
        Custom,
    }

    public enum ServerEdition
    {
        Standard,
        Standard64,
        Enterprise,
        Enterprise64,
        Developer,
        Developer64,
        Evaluation,
        Evaluation64,
        LocalCube,
        LocalCube64,
        BusinessIntelligence,
        BusinessIntelligence64,
        EnterpriseCore64,
        Basic,
        Basic64,
    }

    public enum ServerMode
    {
        Default,
        Multidimensional,
        SharePoint,
        Tabular,
        Provider,
    }

    public enum ServerLocation
    {
        Unknown,
        OnPremise,
        Azure,
    }
}
