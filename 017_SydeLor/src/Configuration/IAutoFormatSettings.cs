/*
 * Auto-format switches plus casing; in DaxCodeAssistSettings every bool here except
 * AutoFormatEnabled reads false while AutoFormatEnabled is off.
 */
namespace SydeLor.Configuration;

public interface IAutoFormatSettings : ICasingSettings
{
    bool AutoDaxFormatting { get; set; }
    bool AutoFormatEnabled { get; set; }
    bool AutoFormatOnClose { get; set; }
    bool AutoIndentNewline { get; set; }
    bool CorrectKeywordFunctionCasing { get; set; }
    bool CorrectObjectCasing { get; set; }
    bool FixQualifiers { get; set; }
}
