// Stand-in for the Windows.Win32.Foundation handle and value types that CsWin32 generates
// (HWND, WPARAM, LPARAM, LRESULT, BOOL).
using System;

namespace Windows.Win32.Foundation
{
    public readonly struct HWND : IEquatable<HWND>
    {
        public readonly IntPtr Value;
        public HWND(IntPtr value) => Value = value;
        public bool IsNull => Value == IntPtr.Zero;
        public static explicit operator HWND(IntPtr value) => new HWND(value);
        public static implicit operator IntPtr(HWND value) => value.Value;
        public static bool operator ==(HWND left, HWND right) => left.Value == right.Value;
        public static bool operator !=(HWND left, HWND right) => !(left == right);
        public bool Equals(HWND other) => Value == other.Value;
        public override bool Equals(object obj) => obj is HWND other && Equals(other);
        public override int GetHashCode() => Value.GetHashCode();
    }

    public readonly struct WPARAM
    {
        public readonly nuint Value;
        public WPARAM(nuint value) => Value = value;
        public static explicit operator WPARAM(nuint value) => new WPARAM(value);
        public static implicit operator nuint(WPARAM value) => value.Value;
    }

    public readonly struct LPARAM
    {
        public readonly nint Value;
        public LPARAM(nint value) => Value = value;
        public static explicit operator LPARAM(nint value) => new LPARAM(value);
        public static implicit operator nint(LPARAM value) => value.Value;
    }

    public readonly struct LRESULT
    {
        public readonly nint Value;
        public LRESULT(nint value) => Value = value;
        public static implicit operator nint(LRESULT value) => value.Value;
    }

    public readonly struct BOOL
    {
        public readonly int Value;
        public BOOL(bool value) => Value = value ? 1 : 0;
        public static implicit operator bool(BOOL value) => value.Value != 0;
        public static implicit operator BOOL(bool value) => new BOOL(value);
    }
}
