/*
 * Describes one function calltip as a list of syntax alternatives, one of which is the default
 * shown. Syntax, Description, HighlightFrom, HighlightUntil and Parameter all read and write the
 * alternative at DefaultAlternative. The constructors fill that first alternative either from a
 * parameter index into the function metadata or from explicit values. The AddAlternative methods
 * append more variants, each with its own highlighted span. Callers set the token position and
 * parameter fields afterwards. IsSame compares two tips on a subset of those fields.
 */
using Antlr4.Runtime;
using Dax.Analyzer;
using Dax.Analyzer.Parser;
using Dax.Analyzer.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace SydeLor.Features.Calltips
{
    [Localizable(false)]
    public class CalltipInfo
    {
        /// <summary>
        /// Starts with one empty alternative so the forwarding properties work even after the
        /// parameterless constructor. The list must stay non-empty, and DefaultAlternative must
        /// index into it.
        /// </summary>
        public List<SyntaxAlternative> SyntaxAlternatives { get; set; } = new List<SyntaxAlternative>() { new SyntaxAlternative() };

        /// <summary>
        /// A negative parameterIndex describes the whole function: Parameter is null and the
        /// function's description is used.
        /// </summary>
        internal CalltipInfo(FunctionMetadata function, string syntax, int parameterIndex, (int, int) highlight)
        {
            Function = function;
            Syntax = syntax;
            ParameterIndex = parameterIndex;
            Parameter = parameterIndex >= 0 ? function.Parameters[parameterIndex] : null;
            Description = parameterIndex >= 0 ? function.Parameters[parameterIndex].Description : function.Description;
            HighlightFrom = highlight.Item1;
            HighlightUntil = highlight.Item2;
        }
        internal CalltipInfo(FunctionMetadata function, string syntax, int parameterIndex, string description, (int, int) highlight)
        {
            Function = function;
            Syntax = syntax;
            ParameterIndex = parameterIndex;
            Parameter = parameterIndex >= 0 ? function.Parameters[parameterIndex] : null;
            Description = description;
            HighlightFrom = highlight.Item1;
            HighlightUntil = highlight.Item2;
        }

        /// <summary>
        /// Builds Syntax from the metadata with CreateSyntaxString, so highlight offsets computed
        /// against that layout line up with the text.
        /// </summary>
        internal CalltipInfo(FunctionMetadata function, int highlightParameterIndex, ParameterMetadata parameter, string description)
        {
            Function = function;
            ParameterIndex = highlightParameterIndex;
            Parameter = parameter;
            Description = description;
            Syntax = CreateSyntaxString(function);
        }

        /// <summary>
        /// For function F with parameters a (required) and b (optional), this yields "F ( a , [b] )
        /// ", trailing space included. Optional parameters are wrapped in brackets.
        /// </summary>
        public static string CreateSyntaxString(FunctionMetadata function)
        {
            string result = function.Name + " ( ";
            ParameterMetadata[] parameters = function.Parameters;
            for (int i = 0; i < parameters.Length; i++)
            {
                if (i > 0)
                    result += " , ";
                result += (parameters[i].Optional ? $"[{parameters[i].Name}]" : parameters[i].Name);
            }
            result += " ) ";
            return result;
        }

        internal CalltipInfo()
        { }

        /// <summary>
        /// Same as the four-argument constructor, but takes an explicit highlight range in place of
        /// the default of zero.
        /// </summary>
        internal CalltipInfo(FunctionMetadata function, int highlightParameterIndex, ParameterMetadata parameter, string description, (int, int) highlight) :
            this(function, highlightParameterIndex, parameter, description)
        {
            HighlightFrom = highlight.Item1;
            HighlightUntil = highlight.Item2;
        }

        internal CalltipInfo(FunctionMetadata function)
            : this(function, -1)
        { }

        /// <summary>
        /// Computes the highlight offsets from the CreateSyntaxString layout: name plus " ( " gives
        /// Name.Length + 3. Each earlier parameter adds its name length, 3 for " , ", and 2 more if
        /// bracketed.
        /// </summary>
        internal CalltipInfo(FunctionMetadata function, int highlightParameterIndex)
            : this(function, highlightParameterIndex, 
                  highlightParameterIndex < 0 ? null : function.Parameters[highlightParameterIndex],
                  highlightParameterIndex < 0 ? function.Description : function.Parameters[highlightParameterIndex].Description)
        { 
            // With no parameter selected, the highlight covers the function name: From 0, Until
            // Name.Length - 1.
            if (highlightParameterIndex < 0)
            {
                HighlightFrom = 0;
                HighlightUntil = function.Name.Length - 1;
            }
            else
            {
                // For F ( a , [b] ) and index 1: 1 + 3 + (1 + 3 + 0) = 8, the position of '['.
                HighlightFrom = function.Name.Length + 3 + function.Parameters
                    .Take(highlightParameterIndex).Select(p => p.Name.Length + 3 + (p.Optional ? 2 : 0)).Sum();

                // Continuing the example: 8 + 1 + 2 = 11.
                HighlightUntil = HighlightFrom + function.Parameters[highlightParameterIndex].Name.Length
                    + (function.Parameters[highlightParameterIndex].Optional ? 2 : 0);
            }
        }
        public string Syntax
        {
            get
            {
                return SyntaxAlternatives[DefaultAlternative].Syntax;
            }
            set
            {
                SyntaxAlternatives[DefaultAlternative].Syntax = value;
            }
        }
        public string Description
        {
            get
            {
                return SyntaxAlternatives[DefaultAlternative].Description;
            }
            set
            {
                SyntaxAlternatives[DefaultAlternative].Description = value;
            }
        }
        public int HighlightFrom
        {
            get
            {
                return SyntaxAlternatives[DefaultAlternative].HighlightFrom;
            }
            set
            {
                SyntaxAlternatives[DefaultAlternative].HighlightFrom = value;
            }
        }
        public int HighlightUntil
        {
            get
            {
                return SyntaxAlternatives[DefaultAlternative].HighlightUntil;
            }
            set
            {
                SyntaxAlternatives[DefaultAlternative].HighlightUntil = value;
            }
        }
        public ParameterMetadata Parameter
        {
            get
            {
                return SyntaxAlternatives[DefaultAlternative].Parameter;
            }
            set
            {
                SyntaxAlternatives[DefaultAlternative].Parameter = value;
            }
        }

        public IReadOnlyList<IToken> ParameterTokens { get; internal set; }

        /// <summary>
        /// Indexes outside ParameterTokens return the shared NotFoundToken rather than throwing.
        /// ParameterTokens must be assigned before this is called.
        /// </summary>
        internal IToken GetParam(int paramIndex)
        {
            if (paramIndex < 0 || paramIndex >= ParameterTokens.Count)
                return DaxParserHelper.NotFoundToken.Instance;
            return ParameterTokens[paramIndex];
        }

        /// <summary>
        /// True only when the function's attributes exist, flag context transition, and the first
        /// parameter is the current one.
        /// </summary>
        public bool ContextTransitionTag
        {
            get
            {
                var att = Function.Attributes;
                return att is not null && att.ContextTransition && ParameterIndex == 0;
            }
        }

        public int DefaultAlternative { get; set; } = 0;

        /// <summary>
        /// Adds a variant built from a parameter group, with syntax and highlight from
        /// CalltipDeterminer. The modulo maps repeating groups back onto one group's parameters.
        /// Example: a two-parameter group, baseParameterIndex 5 and firstGroupParamIndex 1 give (5
        /// - 1) % 2 = 0, the group's first parameter. Nothing is added when the indices fall
        /// outside the group. Returns this so calls can be chained.
        /// </summary>
        public CalltipInfo AddAlternativeUsingParameterGroups(int groupIndex, int baseParameterIndex, int firstGroupParamIndex, int[] skipGroups = null, bool setDefault = false, bool skipOptional = false)
        {
            string syntax = CalltipDeterminer.GetSyntaxUsingParameterGroups(Function, groupIndex, baseParameterIndex, firstGroupParamIndex, skipGroups, skipOptional, 
                out (int, int) highlight);
            var paramGroups = Function.ParameterGroups;

            int groupParamIndex = (baseParameterIndex - firstGroupParamIndex) % paramGroups[groupIndex].Parameters.Length;
            if (groupIndex >= 0 && groupIndex < paramGroups.Count && groupParamIndex >= 0 && groupParamIndex < paramGroups[groupIndex].Parameters.Length)
            {
                var alt = new SyntaxAlternative()
                {
                    Syntax = syntax,
                    Description = paramGroups[groupIndex].Parameters[groupParamIndex].Description,
                    HighlightFrom = highlight.Item1,
                    HighlightUntil = highlight.Item2,
                    Parameter = paramGroups[groupIndex].Parameters[groupParamIndex]
                };
                SyntaxAlternatives.Add(alt);
                // setDefault makes the new variant the one the forwarding properties expose.
                if (setDefault)
                    DefaultAlternative = SyntaxAlternatives.Count - 1;
            }
            return this;
        }
        
        /// <summary>
        /// Parameter is null here, so the new alternative's IteratorTag and RowContextTag are
        /// false.
        /// </summary>
        public SyntaxAlternative AddAlternative(string syntax, (int, int) highlight, string description)
        {
            var alternative = new SyntaxAlternative()
            {
                Syntax = syntax,
                Description = description,
                HighlightFrom = highlight.Item1,
                HighlightUntil = highlight.Item2,
                Parameter = null
            };
            SyntaxAlternatives.Add(alternative);
            return alternative;
        }

        /// <summary>
        /// The description is taken from the parameter metadata.
        /// </summary>
        public SyntaxAlternative AddAlternative(string syntax, (int, int) highlight, ParameterMetadata parameter)
        {
            var alternative = new SyntaxAlternative()
            {
                Syntax = syntax,
                Description = parameter.Description,
                HighlightFrom = highlight.Item1,
                HighlightUntil = highlight.Item2,
                Parameter = parameter
            };
            SyntaxAlternatives.Add(alternative);
            return alternative;
        }

        /// <summary>
        /// Builds a variant that leaves out skippedParamIndex and brackets only optionalParamIndex;
        /// other parameters are shown without brackets. For F(a, b, c), skip 1 and optional 2 give
        /// "F ( a , [c] ) " with highlight 8 to 10, from '[' to ']'.
        /// </summary>
        public SyntaxAlternative AddAlternative(int skippedParamIndex, int optionalParamIndex)
        {
            string syntax = Function.Name + " ( ";
            int startHighlight = -1, endHighlight = -1;

            for (int i = 0; i < Function.Parameters.Length; i++)
            {
                if (skippedParamIndex != i)
                {
                    if (i > 0)
                        syntax += " , ";
                    if (i == optionalParamIndex)
                        startHighlight = syntax.Length;
                    syntax += (i == optionalParamIndex ? $"[{Function.Parameters[i].Name}]" : Function.Parameters[i].Name);
                    if (i == optionalParamIndex)
                        endHighlight = syntax.Length - 1;
                }
            }
            syntax += " ) ";
            return AddAlternative(syntax, (startHighlight, endHighlight), Function.Parameters[optionalParamIndex]);
        }

        public DaxFunction FunctionToken => Function.Token;

        /// <summary>
        /// Set by the caller after construction; none of the constructors fill these.
        /// </summary>
        public int FunctionTokenIndex { get; set; }
        public int FunctionTokenPosition { get; set; }

        public int ParameterIndex { get; set; }
        public int CurrentParamIndex { get; set; }

        public FunctionMetadata Function { get; set; }

        /// <summary>
        /// Two tips match on function token, token index, parameter index, alternative count,
        /// default alternative and highlight start. Syntax and description text are not compared.
        /// </summary>
        public bool IsSame(CalltipInfo calltipInfo)
        {
            if (object.ReferenceEquals(this, calltipInfo))
                return true;
            if (calltipInfo == null)
                return false;
            return calltipInfo.FunctionToken == FunctionToken &&
                calltipInfo.FunctionTokenIndex == FunctionTokenIndex &&
                calltipInfo.ParameterIndex == ParameterIndex &&
                calltipInfo.SyntaxAlternatives.Count == SyntaxAlternatives.Count &&
                calltipInfo.DefaultAlternative == DefaultAlternative &&
                calltipInfo.HighlightFrom == HighlightFrom;
        }
    }
}
