// The TOM enums that these files name next to `using WelriTia.TOMWrapper;`, reached as 014 reaches
// them (see 014's Core/Enums.cs).
global using RefreshType = Microsoft.AnalysisServices.Tabular.RefreshType;
global using DataType = Microsoft.AnalysisServices.Tabular.DataType;
global using PartitionSourceType = Microsoft.AnalysisServices.Tabular.PartitionSourceType;
global using CompatibilityMode = Microsoft.AnalysisServices.CompatibilityMode;
