/*
 * Ordered list of brace pair configurations with no members of its own.
 */
namespace SydeLor.Designer
{
    #region usings

    using System.Collections.Generic;

    #endregion

    public class AutoBraceConfiguration : List<AutoBraceCharConfiguration>
    {
    }
}
