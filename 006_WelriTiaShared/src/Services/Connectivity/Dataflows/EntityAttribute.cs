/*
 * Turns one named, typed attribute into a source column description.
 */
namespace WelriTia.Shared.Services.Connectivity.Dataflows
{
    class EntityAttribute
    {
        public string Name { get; set; }
        public string DataType { get; set; }

        public SourceColumnInfo ToSourceColumn()
        {
            // Only the exact lowercase string "decimal" gets numeric scale 4; any other type,
            // including "Decimal" or null, gets 0.
            return new SourceColumnInfo
            {
                Name = Name,
                DataType = DataType,
                NumericScale = DataType == "decimal" ? 4 : 0
            };
        }
    }
}
