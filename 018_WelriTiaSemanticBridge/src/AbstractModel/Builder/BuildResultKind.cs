/*
 * Outcomes are ordered from best to worst, and SourceFragment.Build keeps the larger value, so the
 * member order matters.
 */
namespace WelriTia.SemanticBridge.AbstractModel.Builder;

public enum BuildResultKind
{
    Success,
    PartialModelWithErrors,
    ErrorsOnly
}
