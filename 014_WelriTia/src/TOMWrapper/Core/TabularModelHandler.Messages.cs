using System.ComponentModel;
using System.IO;
using TOM = Microsoft.AnalysisServices.Tabular;

namespace WelriTia.TOMWrapper
{
    /// <summary>Where the model of a handler came from.</summary>
    public enum ModelSourceType
    {
        /// <summary>A new model, not saved yet.</summary>
        New,
        File,
        Folder,
        Database
    }

    public partial interface ITabularModelHandler
    {
        /// <summary>True while the analyzer re-analyses the model's expressions.</summary>
        bool SemanticAnalysisInProgress { get; }
        /// <summary>Raised after the model's expressions were analysed again.</summary>
        event EventHandler MessageUpdateNeeded;
        void EnsureSemanticAnalysisComplete();
        /// <summary>The objects the server reports an error on.</summary>
        IEnumerable<ITomErrorMessageObject> Errors { get; }
        ModelSourceType SourceType { get; }
    }

    public sealed partial class TabularModelHandler
    {
        public IEnumerable<ITomErrorMessageObject> Errors =>
            WrapperLookup.Values.OfType<ITomErrorMessageObject>().Where(o => !string.IsNullOrEmpty(o.ErrorMessage)).ToList();

        public ModelSourceType SourceType =>
            Database?.Server != null ? ModelSourceType.Database
            : string.IsNullOrEmpty(Source) ? ModelSourceType.New
            : Directory.Exists(Source) ? ModelSourceType.Folder
            : ModelSourceType.File;
    }

    public static class TabularModelHandlerTagExtension
    {
        /// <summary>
        /// Whether the model carries one of the program's own annotations ("WelriTia_..."), that
        /// is, whether it was edited with the program before.
        /// </summary>
        public static bool HasWelriTiaTag(this ITabularModelHandler handler)
        {
            var model = handler.Database?.Model;
            if (model == null) return false;
            return model.Annotations.Any(a => a.Name.StartsWith("WelriTia_", StringComparison.Ordinal))
                || model.Tables.Any(t => t.Annotations.Any(a => a.Name.StartsWith("WelriTia_", StringComparison.Ordinal)));
        }
    }

    public sealed partial class Measure : ITomErrorMessageObject
    {
        [Browsable(false)] public ObjectState State => MetadataObject.State;
        [Browsable(false)] public string ErrorMessage => MetadataObject.ErrorMessage;
    }

    public sealed partial class CalculatedColumn : ITomErrorMessageObject
    {
        [Browsable(false)] public string ErrorMessage => MetadataObject.ErrorMessage;
    }

    public sealed partial class CalculationItem : ITomErrorMessageObject
    {
        [Browsable(false)] public ObjectState State => MetadataObject.State;
        [Browsable(false)] public string ErrorMessage => MetadataObject.ErrorMessage;
    }

    public sealed partial class TablePermission : ITomErrorMessageObject
    {
        [Browsable(false)] public ObjectState State => MetadataObject.State;
        [Browsable(false)] public string ErrorMessage => MetadataObject.ErrorMessage;
    }

    public partial class Partition : ITomErrorMessageObject
    {
        [Browsable(false)] public string ErrorMessage => MetadataObject.ErrorMessage;
    }

    public abstract partial class Column
    {
        /// <summary>Data, calculated, calculated table or row number column.</summary>
        [Browsable(false)] public TOM.ColumnType Type => MetadataObject.Type;
    }
}
