namespace WelriTia.PropertyGridUI
{
    /// <summary>Names a method of the object that the property grid offers as an action on the property.</summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public sealed class PropertyActionAttribute : Attribute
    {
        public PropertyActionAttribute(string methodName, params object[] arguments) { MethodName = methodName; Arguments = arguments; }
        public string MethodName { get; }
        public object[] Arguments { get; }
    }

    /// <summary>Marks a method that resets a property (offered as "Reset" in the property grid).</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ResetPropertyActionAttribute : Attribute { }

    /// <summary>Marks a property that the property grid hides when several objects are selected.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class NoMultiselectAttribute : Attribute { }
}
