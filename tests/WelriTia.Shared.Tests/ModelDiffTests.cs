/*
 * Checks the model comparer on two inline BIM documents that share the Sales table. Right drops
 * column Old, changes the expression of Total and adds measure Count, so the mapped result must
 * hold exactly one change of each kind, with paths written as table/object. Identical input must
 * give no changes on both the raw diff and the mapped result. An integer above the Int32 range
 * must be compared by its full value.
 */
using System.Linq;
using WelriTia.Shared.ModelDiff;
using Xunit;

namespace WelriTia.Shared.Tests
{
    public class ModelDiffTests
    {
        const string Left = @"{ ""name"": ""Db"", ""compatibilityLevel"": 1600, ""model"": { ""tables"": [
            { ""name"": ""Sales"", ""columns"": [ { ""name"": ""Amount"", ""dataType"": ""decimal"", ""sourceColumn"": ""Amount"" },
                                                { ""name"": ""Old"", ""dataType"": ""string"", ""sourceColumn"": ""Old"" } ],
              ""measures"": [ { ""name"": ""Total"", ""expression"": ""SUM(Sales[Amount])"" } ] } ] } }";

        const string Right = @"{ ""name"": ""Db"", ""compatibilityLevel"": 1600, ""model"": { ""tables"": [
            { ""name"": ""Sales"", ""columns"": [ { ""name"": ""Amount"", ""dataType"": ""decimal"", ""sourceColumn"": ""Amount"" } ],
              ""measures"": [ { ""name"": ""Total"", ""expression"": ""SUM(Sales[Amount]) * 2"" },
                              { ""name"": ""Count"", ""expression"": ""COUNTROWS(Sales)"" } ] } ] } }";

        [Fact]
        public void TwoBimFilesGiveAddedRemovedAndModifiedObjects()
        {
            // CompareBim gives the raw diff and DiffResultMapper.Map flattens it into a change
            // list with counts, so this test covers both steps.
            var result = DiffResultMapper.Map(new ModelDiffComparer().CompareBim(Left, Right));

            Assert.Contains(result.Changes, c => c.Action == DiffAction.Added && c.ObjectType == "Measure" && c.Path == "Sales/Count");
            Assert.Contains(result.Changes, c => c.Action == DiffAction.Removed && c.ObjectType == "Column" && c.Path == "Sales/Old");
            // Only one Modified entry is allowed, so the Sales table itself must not be reported
            // as modified even though its column and measures changed.
            var modified = Assert.Single(result.Changes, c => c.Action == DiffAction.Modified);
            Assert.Equal("Sales/Total", modified.Path);
            // The counts on the result must agree with the change list: one added, one removed and
            // one modified.
            Assert.Equal((1, 1, 1), (result.Added, result.Removed, result.Modified));
        }

        [Fact]
        public void IdenticalModelsHaveNoChanges()
        {
            var diff = new ModelDiffComparer().CompareBim(Left, Left);
            Assert.False(diff.HasChanges);
            // The raw diff and the mapped result each report HasChanges, and both must be false.
            Assert.False(DiffResultMapper.Map(diff).HasChanges);
        }

        [Fact]
        public void IntegersBeyondInt32AreComparedWithoutOverflow()
        {
            // 3000000000 is above Int32.MaxValue (2147483647) and sits inside a JSON extended
            // property value, so the comparer has to read it as a wider number.
            const string left = @"{ ""name"": ""Db"", ""compatibilityLevel"": 1600, ""model"": { ""tables"": [ { ""name"": ""Sales"",
  ""extendedProperties"": [ { ""type"": ""json"", ""name"": ""RowCount"", ""value"": { ""rows"": 3000000000 } } ] } ] } }";
            var comparer = new ModelDiffComparer();

            Assert.False(comparer.CompareBim(left, left).HasChanges);
            // Only the last digit differs, so reading both numbers as one clamped or failed value
            // would hide this change.
            Assert.True(comparer.CompareBim(left, left.Replace("3000000000", "3000000001")).HasChanges);
        }
    }
}
