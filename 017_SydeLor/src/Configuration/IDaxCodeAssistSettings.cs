using System.ComponentModel;

namespace SydeLor.Configuration;

/// <summary>
/// All code-assist settings of a DAX editor: auto-complete, auto-format, calltips and auto-brace.
/// </summary>
public interface IDaxCodeAssistSettings : IAutoCompleteSettings, IAutoFormatSettings, ICalltipSettings, IAutoBraceSettings, INotifyPropertyChanged
{
}
