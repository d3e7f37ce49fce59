using Microsoft.Extensions.DependencyInjection;

namespace WelriTia.Shared.Contracts.AI
{
    /// <summary>
    /// Entry point of an optional module: the program finds the first concrete implementation in
    /// the module's assembly, creates it with its parameterless constructor and lets it register
    /// the module's services.
    /// </summary>
    public interface IModuleBootstrapper
    {
        void RegisterServices(IServiceCollection services);
    }
}
