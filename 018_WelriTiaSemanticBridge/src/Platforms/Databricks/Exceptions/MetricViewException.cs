namespace WelriTia.SemanticBridge.Platforms.Databricks.Exceptions;

/// <summary>
/// A metric view could not be read or navigated.
/// </summary>
public class MetricViewException : Exception
{
    public MetricViewException(string message, Exception? innerException = null) : base(message, innerException) { }
}

/// <summary>
/// A path names no object of the metric view.
/// </summary>
public class MetricViewPathNotFoundException(string message) : MetricViewException(message);

/// <summary>
/// A path is not written in the form GetByPath reads.
/// </summary>
public class MetricViewPathMalformedException(string message) : MetricViewException(message);
