using WelriTia.SemanticBridge.AbstractModel.Builder;
using WelriTia.SemanticBridge.AbstractModel;
using WelriTia.SemanticBridge.Orchestration;
using WelriTia.SemanticBridge.Platforms.Databricks.Exceptions;
using WelriTia.SemanticBridge.Platforms.Databricks.Mapping;
using WelriTia.SemanticBridge.Platforms.Databricks.MetricView;
using WelriTia.SemanticBridge.Platforms.Databricks.MetricView.Serialization;
using WelriTia.SemanticBridge.Platforms.Databricks.MetricView.Serialization.Yaml;
using WelriTia.SemanticBridge.Platforms.Tabular;

namespace WelriTia.SemanticBridge;

/// <summary>
/// Tells whether the semantic bridge feature is enabled for this user.
/// </summary>
public interface ISemanticBridgeFeatureCheck
{
    bool IsEnabled { get; }
}

/// <summary>
/// The outcome of <see cref="SemanticBridgeService.TryCreate"/>.
/// </summary>
public abstract record ServiceInitializationResult
{
    private ServiceInitializationResult() { }

    public sealed record Success(SemanticBridgeService Service) : ServiceInitializationResult;

    /// <summary>
    /// The feature is not enabled for this user.
    /// </summary>
    public sealed record LicenseFailure(string Message) : ServiceInitializationResult;

    public sealed record InitializationFailure(string Message, Exception Exception) : ServiceInitializationResult;
}

/// <summary>
/// Entry point of the semantic bridge: reads a Databricks metric view, checks it, maps it to the
/// abstract model and writes that into a tabular model. Only created while the feature is enabled.
/// </summary>
public sealed partial class SemanticBridgeService
{
    private SemanticBridgeService() { }

    public static ServiceInitializationResult TryCreate(ISemanticBridgeFeatureCheck featureCheck)
    {
        if (!featureCheck.IsEnabled)
        {
            return new ServiceInitializationResult.LicenseFailure("The semantic bridge feature is not enabled.");
        }
        try
        {
            return new ServiceInitializationResult.Success(new SemanticBridgeService());
        }
        catch (Exception e)
        {
            return new ServiceInitializationResult.InitializationFailure(e.Message, e);
        }
    }

    /// <summary>
    /// YAML text to abstract model. The value is null when the YAML can't be read, the view breaks
    /// a rule or nothing could be built; the diagnostics say why. A model built with errors comes
    /// back with them.
    /// </summary>
    public TransformationResult<Root?> BuildAbstractModel(string metricViewYaml, string databricksHostName, string databricksHttpPath)
    {
        var diagnostics = new List<DiagnosticMessage>();
        View view;
        try
        {
            view = MetricViewYamlSerializer.Deserialize(metricViewYaml);
        }
        catch (MetricViewException e)
        {
            diagnostics.Add(new DiagnosticMessage(DiagnosticSeverity.Error, e.Message, "METRIC_VIEW_YAML_INVALID", null, null));
            return new TransformationResult<Root?>(null, diagnostics);
        }

        diagnostics.AddRange(DeserializationValidator.Validate(view));
        if (diagnostics.Any(d => d.Severity == DiagnosticSeverity.Error))
        {
            return new TransformationResult<Root?>(null, diagnostics);
        }

        var visitor = new AbstractModelBuilderVisitor(databricksHostName, databricksHttpPath) { View = view };
        IAbstractModelBuilder builder;
        try
        {
            builder = visitor.Visit(view);
        }
        catch (Exception e) when (e is NotImplementedException or InvalidOperationException or ArgumentException)
        {
            // Join shapes the mapping does not support (snowflake joins, non-equality conditions).
            diagnostics.AddRange(visitor.Diagnostics);
            diagnostics.Add(new DiagnosticMessage(DiagnosticSeverity.Error, e.Message, "METRIC_VIEW_UNSUPPORTED", null, null));
            return new TransformationResult<Root?>(null, diagnostics);
        }
        diagnostics.AddRange(visitor.Diagnostics);

        var result = builder.TryBuild(out var root, out var errors);
        var severity = result == BuildResultKind.ErrorsOnly ? DiagnosticSeverity.Error : DiagnosticSeverity.Warning;
        diagnostics.AddRange(errors.Select(e => new DiagnosticMessage(severity, e.Message, "ABSTRACT_MODEL_BUILD", null, e.Key)));
        return new TransformationResult<Root?>(result == BuildResultKind.ErrorsOnly ? null : root, diagnostics);
    }

    /// <summary>
    /// The metric view import: YAML text to abstract model, written into <paramref name="model"/>.
    /// The value is the imported abstract model, or null when nothing was written; the diagnostics
    /// say why, and which parts had no tabular form. The caller wraps the call in one undo step.
    /// </summary>
    public TransformationResult<Root?> ImportMetricView(string metricViewYaml, TOMWrapper.Model model, string databricksHostName, string databricksHttpPath)
    {
        var built = BuildAbstractModel(metricViewYaml, databricksHostName, databricksHttpPath);
        if (built.Value is null) return built;
        return built with { Diagnostics = [.. built.Diagnostics!, .. TabularModelWriter.Write(built.Value, model)] };
    }
}
