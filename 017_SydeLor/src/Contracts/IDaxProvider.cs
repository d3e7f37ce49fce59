/*
 * Contract for the source of DAX text and its analysis used by editor features: the tabular model,
 * the referencing object, the token list, parse and semantic results, calltip lookups, formatting
 * options, edit mode and locale. GetParameterCalltipInfo has an overload that takes an explicit
 * position.
 */
using System.Collections.Generic;
using Antlr4.Runtime;
using Dax.Analyzer;
using Dax.Analyzer.Ast;
using SydeLor.Configuration;
using SydeLor.Features.Calltips;

namespace SydeLor.Contracts;

public interface IDaxProvider
{
    // Should be full model
    Microsoft.AnalysisServices.Tabular.Model? Model { get; }

    ReferencingObject Object { get; }

    IReadOnlyList<IToken> Tokens { get; }

    CalltipInfo GetParameterCalltipInfo();
    CalltipInfo GetParameterCalltipInfo(int position);
    SemanticAnalysis GetSemanticAnalysis(string dax);

    ParseInfo? ParseInfo { get; }

    DaxEditMode Mode { get;  }

    void Tokenize();

    IDaxFormattingOptions DaxFormattingOptions { get;  }

    string Dax { get; set; }


    SemanticEngineFeatures SemanticEngineFeatures { get; }

    Locale Locale { get; }
}
