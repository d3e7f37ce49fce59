// The TOM enums that the UI code names next to `using WelriTia.TOMWrapper;`, reached as 014 reaches
// them (see 014's Core/Enums.cs).
global using TimeUnit = Microsoft.AnalysisServices.Tabular.TimeUnit;
global using DataType = Microsoft.AnalysisServices.Tabular.DataType;
global using RelationshipEndCardinality = Microsoft.AnalysisServices.Tabular.RelationshipEndCardinality;
global using RefreshType = Microsoft.AnalysisServices.Tabular.RefreshType;
global using ModeType = Microsoft.AnalysisServices.Tabular.ModeType;
global using CrossFilteringBehavior = Microsoft.AnalysisServices.Tabular.CrossFilteringBehavior;
