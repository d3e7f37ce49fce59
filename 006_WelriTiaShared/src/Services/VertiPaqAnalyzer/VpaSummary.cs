/*
 * Takes a snapshot of a VertiPaq statistics model in the constructor, and every figure stays
 * read-only afterwards. Row-number columns are left out of the column count, total size sums the
 * table sizes, and a model without a server name shows <Unknown> as its data source.
 */
using Dax.Metadata;

namespace WelriTia.Shared.Services.VertiPaqAnalyzer
{
    /// <summary>
    /// Headline figures of a VertiPaq statistics model.
    /// </summary>
    public class VpaSummary
    {
        public VpaSummary(Model model)
        {
            TableCount = model.Tables.Count();
            ColumnCount = model.Tables.Sum(t => t.Columns.Count(c => !c.IsRowNumber));
            CompatibilityLevel = model.CompatibilityLevel;
            CompatibilityMode = model.CompatibilityMode;
            TotalSize = model.Tables.Sum(t => t.TableSize);
            DataSource = model.ServerName?.Name ?? "<Unknown>";
            ModelName = model.ModelName.Name;
            LastDataRefresh = model.LastDataRefresh;
            ExtractionDate = model.ExtractionDate;
        }

        public int TableCount { get; }
        public int ColumnCount { get; }
        public int CompatibilityLevel { get; }
        public string CompatibilityMode {get;}
        public long TotalSize { get; }
        public string FormattedTotalSize 
        {
            get
            {
                var totalSize = TotalSize;

                // Sizes step by powers of 1024, and the thresholds are strict. Below 1024 the
                // exact byte count is shown with no decimals. 1,500 bytes gives 1.46 KB, and
                // 5,000,000 bytes gives 4.77 MB, since 5,000,000 / 1,048,576 is about 4.768.
                if (totalSize < 1024)
                {
                    return TotalSize.ToString("N0") + " Bytes";
                }
                else if (totalSize < Math.Pow(1024, 2))
                {
                    return (TotalSize/1024.0).ToString("N2") + " KB";
                }
                else if (totalSize < Math.Pow(1024, 3))
                {
                    return (TotalSize/Math.Pow(1024, 2)).ToString("N2") + " MB";
                }
                else
                {
                    return (TotalSize / Math.Pow(1024, 3)).ToString("N2") + " GB";
                }
            }
        }
        public string DataSource { get; }
        public string ModelName { get; }
        public DateTime LastDataRefresh { get; }
        public DateTime ExtractionDate { get; }
    }
}
