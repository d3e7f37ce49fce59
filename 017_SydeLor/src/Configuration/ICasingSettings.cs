/*
 * Casing style choices, one for keywords and one for function names.
 */
namespace SydeLor.Configuration;

public interface ICasingSettings
{
    CasingStyle KeywordsCasing { get; set; }

    CasingStyle FunctionsCasing { get; set; }
}
