/*
 * Bit flags selecting which attributes an update changes, combinable with OR.
 */
using System;

namespace WelriTia.UI.Services
{
  [Flags]
  public enum UpdateOperation
  {
    DataType = 1 << 0,
    Description = 1 << 1,
    SourceColumn = 1 << 2,
    Name = 1 << 3
  }
}
