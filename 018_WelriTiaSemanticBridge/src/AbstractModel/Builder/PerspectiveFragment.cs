/*
 * Plain holder for a perspective's member object keys and its target audience.
 */
namespace WelriTia.SemanticBridge.AbstractModel.Builder;

public class PerspectiveFragment
{
    public List<string> ModelObjectKeys { get; set; } = [];
    public string TargetAudience { get; set; } = string.Empty;
}
