namespace WelriTia.UI.Views
{
    partial class BasicSwitch
    {
        private sealed partial class SwitchAccessibleObject
        {
            /// <summary>The switch's accessibility object: its state and value are read from the switch.</summary>
            public SwitchAccessibleObject(BasicSwitch owner) : base(owner)
            {
                fcu = owner;
            }
        }
    }
}
