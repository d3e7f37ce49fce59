/*
 * Lists the styles of identifier quoting, from none through two backtick variants.
 */
namespace WelriTia.Shared.Services
{
    internal enum IdentifierQuoting
    {
        None,
        SquareBracket,
        DoubleQuote,
        SingleQuote,
        Backtick,
        BacktickFull
    }
}
