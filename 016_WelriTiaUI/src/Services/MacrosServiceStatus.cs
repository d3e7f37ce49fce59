/*
 * Lifecycle states of the macros service: initializing, ready, or failed.
 */
namespace WelriTia.UI.Services
{
  enum MacrosServiceStatus
  {
    Initializing,
    Ready,
    Failed
  }
}
