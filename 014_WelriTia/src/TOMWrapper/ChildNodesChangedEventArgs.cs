/*
 * Event payload naming the tabular object whose child nodes changed, fixed once the constructor
 * sets it.
 */
namespace WelriTia.TOMWrapper
{
    public class ChildNodesChangedEventArgs
    {
        public ChildNodesChangedEventArgs(ITabularObject tabularObject)
        {
            this.TabularObject = tabularObject;
        }

        public ITabularObject TabularObject { get; private set; }
    }
}
