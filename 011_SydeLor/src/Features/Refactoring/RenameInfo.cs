/*
 * Names four rename cases; NA is zero, so default(RenameInfo) is NA.
 */
using System.Windows.Forms;
using ScintillaNET;

namespace SydeLor.Features.Refactoring
{
    public enum RenameInfo
    {
        NA,
        Variable,
        ExtensionColumn,
        Parameter,
    }
}
