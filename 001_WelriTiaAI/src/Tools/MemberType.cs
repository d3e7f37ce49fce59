/*
 * Lists member kinds, with Other covering anything that matches none of them.
 */
namespace WelriTia.AI.Tools
{
    internal enum MemberType
    {
        Property,
        Method,
        Field,
        Event,
        Other
    }
}
