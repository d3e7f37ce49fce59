namespace WelriTia.UI.Controls
{
    /// <summary>
    /// Contains information about a calltip parameter
    /// </summary>
    class CalltipParameterInfo
    {
        public string Name { get; set; }
        /// <summary>
        /// The type is kept as display text, not as a symbol.
        /// </summary>
        public string Type { get; set; }
        public string Docs { get; set; }
        public bool Optional { get; set; }
    }
}
