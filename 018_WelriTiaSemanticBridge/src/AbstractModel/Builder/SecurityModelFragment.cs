/*
 * Plain holder for the role keys that make up a security model.
 */
namespace WelriTia.SemanticBridge.AbstractModel.Builder;

public class SecurityModelFragment
{
    public List<string> RoleKeys { get; set; } = [];
}
