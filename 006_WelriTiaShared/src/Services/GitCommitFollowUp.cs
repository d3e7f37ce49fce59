/*
 * Names the Git operation that may follow a commit: pull or push.
 */
namespace WelriTia.Shared.Services;

internal enum GitCommitFollowUp
{
    Pull,
    Push
}
