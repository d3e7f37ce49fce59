/*
 * Exposes facts about this assembly's build and source commit as constants. Code can read its
 * name, versions, configuration and commit id without reflection.
 */
#pragma warning disable
[global::System.CodeDom.Compiler.GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.6.139.59561")]
[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
internal static class ThisAssembly
{
    internal const string AssemblyConfiguration = "Release";
    /// <summary>
    /// Stored as static readonly and built from a UTC tick count, because a DateTime cannot be a
    /// const.
    /// </summary>
    internal static readonly global::System.DateTime GitCommitDate = new global::System.DateTime(638735634980000000, global::System.DateTimeKind.Utc);
    internal const string AssemblyFileVersion = "1.5.1.64502";
    /// <summary>
    /// The informational version joins the version to a short prefix of GitCommitId after a plus
    /// sign.
    /// </summary>
    internal const string AssemblyInformationalVersion = "1.5.1+fbf644f42a";
    internal const string AssemblyName = "Dax.Optimizer.Client.Licensing";
    internal const string AssemblyTitle = "Dax.Optimizer.Client.Licensing";
    internal const string AssemblyVersion = "1.5.0.0";
    internal const string GitCommitId = "fbf644f42ad9399ac7f817a90c243c1772ca35de";
    internal const bool IsPrerelease = false;
    internal const bool IsPublicRelease = true;
    internal const string RootNamespace = "Dax.Optimizer.Client.Licensing";
}
