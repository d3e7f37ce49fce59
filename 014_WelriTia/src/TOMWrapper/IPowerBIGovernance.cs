namespace WelriTia.TOMWrapper.PowerBI
{
    /// <summary>What may be created in a model that Power BI Desktop edits (see PowerBIGovernance).</summary>
    public interface IPowerBIGovernance
    {
        bool PbiDesktopFullyUnrestricted { get; set; }
        bool AllowCreate(Type type);
    }
}
