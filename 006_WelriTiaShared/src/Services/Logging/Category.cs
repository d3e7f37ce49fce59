/*
 * Log entry categories for user actions, internal events and handled exceptions.
 */
namespace WelriTia.Shared.Services.Logging;

internal enum Category
{
    UserAction,
    Internal,
    HandledException
}
