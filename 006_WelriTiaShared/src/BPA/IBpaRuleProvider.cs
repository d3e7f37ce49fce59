/*
 * Supplies best-practice rule collections for two scopes: local user and local machine.
 */
namespace WelriTia.Shared.BPA;

internal interface IBpaRuleProvider
{
    BestPracticeCollection GetLocalUserCollection();
    BestPracticeCollection GetLocalMachineCollection();
}
