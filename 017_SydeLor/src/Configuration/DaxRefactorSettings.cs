/*
 * Two independent flags for query and DDL define comment headers, both false by default.
 */
namespace SydeLor.Configuration
{
    public class DaxRefactorSettings
    {
        public bool QueryDefine_IncludeCommentHeader { get; set; }
        public bool DdlDefine_IncludeCommentHeader { get; set; }
    }
}
