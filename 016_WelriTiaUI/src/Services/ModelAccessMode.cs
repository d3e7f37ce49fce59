/*
 * Access levels for a model, from full read-write down to read-only.
 */
namespace WelriTia.UI.Services
{
  enum ModelAccessMode
  {
    ReadWrite,
    ReadRefresh,
    ReadOnly
  }
}
