/*
 * Three on/off flags that control what the DAX script output includes.
 */
namespace SydeLor
{
    public class DaxScriptOptions
    {
        public bool IncludeCommentHeader { get; set; }
        public bool IncludeProperties { get; set; }
        public bool IncludeDependencies { get; set; }

    }
}
