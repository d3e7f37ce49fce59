/*
 * Bit flags naming the object properties a search covers. For example, Names | Descriptions equals
 * 5.
 */
using System;

namespace WelriTia.UI.Services
{
  [Flags]
  public enum SearchProperty
  {
    Names = 1 << 0,
    Expressions = 1 << 1,
    Descriptions = 1 << 2,
    DisplayFolders = 1 << 3,
    FormatStrings = 1 << 4,
    Annotations = 1 << 5,
    ExtendedProperties = 1 << 6,
    IncludeTranslations = 1 << 7
  }
}
