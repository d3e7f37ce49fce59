/*
 * The kind of change to perform: import, remove or update.
 */
namespace WelriTia.UI.Services
{
  enum Operation
  {
    Import,
    Remove,
    Update
  }
}
