/*
 * A minimal editor abstraction that exposes only readable and writable text.
 */
namespace WelriTia.UI.Views
{
  public interface ITextEditor
  {
    string Text { get; set; }
  }
}
