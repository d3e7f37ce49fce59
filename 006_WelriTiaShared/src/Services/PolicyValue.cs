using WelriTia.Shared.Permissions;

namespace WelriTia.Shared.Services
{
    /// <summary>
    /// One policy value the administrator provided, where it was read from, and whether it could be used.
    /// BoolValue is set for valid boolean policies only.
    /// </summary>
    internal sealed record PolicyValue(string Name, PolicyHive Hive, string KeyPath, object Value, bool IsValid, bool? BoolValue = null);

    /// <summary>
    /// Reads raw policy values (registry REG_DWORD, REG_SZ, REG_MULTI_SZ, or values given in code) as typed
    /// values. Each method returns false for a value of the wrong shape.
    /// </summary>
    internal static class PolicyValueCoercion
    {
        public static bool TryCoerceBool(object raw, out bool value)
        {
            switch (raw)
            {
                case bool b: value = b; return true;
                case int i when i == 0 || i == 1: value = i == 1; return true;
                case long l when l == 0 || l == 1: value = l == 1; return true;
                case string s:
                    s = s.Trim();
                    if (s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase)) { value = true; return true; }
                    if (s == "0" || s.Equals("false", StringComparison.OrdinalIgnoreCase)) { value = false; return true; }
                    break;
            }
            value = false;
            return false;
        }

        public static bool TryCoerceInt(object raw, out int value)
        {
            switch (raw)
            {
                case int i: value = i; return true;
                case long l when l >= int.MinValue && l <= int.MaxValue: value = (int)l; return true;
                case string s when int.TryParse(s.Trim(), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out var parsed):
                    value = parsed; return true;
            }
            value = 0;
            return false;
        }

        public static bool TryCoerceString(object raw, out string value)
        {
            value = raw as string;
            return value != null;
        }

        /// <summary>
        /// Accepts a member name (any case) or a defined number.
        /// </summary>
        public static bool TryCoerceEnum<T>(object raw, out T value) where T : struct, Enum
        {
            if (raw is string s && !string.IsNullOrWhiteSpace(s) && !char.IsDigit(s.Trim()[0]) && s.Trim()[0] != '-'
                && Enum.TryParse(s.Trim(), true, out value) && Enum.IsDefined(typeof(T), value))
                return true;
            if (TryCoerceInt(raw, out var number) && Enum.IsDefined(typeof(T), number))
            {
                value = (T)Enum.ToObject(typeof(T), number);
                return true;
            }
            value = default;
            return false;
        }

        /// <summary>
        /// A REG_MULTI_SZ value, or one string separated by ';' or ','. Blank entries are dropped.
        /// </summary>
        public static bool TryCoerceList(object raw, out IReadOnlyList<string> value)
        {
            IEnumerable<string> items = raw switch
            {
                string[] array => array,
                string s => s.Split(new[] { ';', ',' }),
                _ => null,
            };
            value = items?.Select(i => i?.Trim()).Where(i => !string.IsNullOrEmpty(i)).ToList();
            return value != null;
        }
    }
}
