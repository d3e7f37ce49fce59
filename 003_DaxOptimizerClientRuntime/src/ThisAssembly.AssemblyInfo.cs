using System;
using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
[global::System.CodeDom.Compiler.GeneratedCode("Nerdbank.GitVersioning.Tasks", "3.6.139.59561")]
internal static partial class ThisAssembly
{
    internal const string AssemblyConfiguration = "Release";
    internal const string AssemblyFileVersion = "1.5.1.64502";
    internal const string AssemblyInformationalVersion = "1.5.1+fbf644f42a";
    internal const string AssemblyName = "Dax.Optimizer.Client.Runtime";
    internal const string AssemblyTitle = "Dax.Optimizer.Client.Runtime";
    internal const string AssemblyVersion = "1.5.0.0";
    internal const string GitCommitId = "fbf644f42ad9399ac7f817a90c243c1772ca35de";
    internal const bool IsPrerelease = false;
    internal const bool IsPublicRelease = true;
    internal static readonly DateTime GitCommitDate = new DateTime(638735634980000000L, DateTimeKind.Utc);
    internal const string RootNamespace = "Dax.Optimizer.Client.Runtime";
}
