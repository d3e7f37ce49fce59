using Microsoft.Extensions.DependencyInjection;
using WelriTia.AI.KbSearcher;
using WelriTia.AI.Mcp;
using WelriTia.Shared.Contracts.AI;

namespace WelriTia.AI;

/// <summary>
/// Entry point the program calls when it loads this module (WelriTiaModule.LoadOptionalModule): registers
/// the MCP server, which replaces the program's disabled fallback, and the tool sources it serves.
/// </summary>
public sealed class AIModuleBootstrapper : IModuleBootstrapper
{
    public void RegisterServices(IServiceCollection services)
    {
        services.AddSingleton<IKbUpdateService, KbUpdateService>();
        services.AddSingleton<IMcpToolSource, AiMcpToolSource>();
        services.AddSingleton<IMcpToolSource, WorkspaceInfoToolSource>();
        services.AddSingleton<Shared.Mcp.IMcpServerService, McpServerService>();
    }
}
