/*
 * Plain records for an account and for a region within an environment.
 */
namespace WelriTia.Shared.ViewModels.DaxOptimizer;

record Account(string AccountId, string UserName, bool RequiresImpersonation);
record Region(Guid EnvironmentId, string Name, Guid ContractId);
