/*
 * Carries optional overrides for a call-tree node's name, type and detail; any field left null
 * keeps the default chosen by CallTreeFactory.
 */
namespace Dax.Debugger
{
    class NodeConfig
    {
        public string? Name { get; }
        public CallTreeNodeType? Type { get; }
        public string? Detail { get; init; }

        public NodeConfig(string name, CallTreeNodeType? type)
        {
            Name = name;
            Type = type;
        }

        public NodeConfig(string name) : this(name, null)
        {
        }

        public NodeConfig(CallTreeNodeType type) : this(null, type)
        {
        }
    }
}
