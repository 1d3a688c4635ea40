/*
 * Event payload holding an Element array; the getter returns the stored reference, so changes to
 * its items show to every holder.
 */
using System;
using Control;

namespace Capture
{
    internal sealed class ElementsEventArgs : EventArgs
    {
        private Element[] elements;

        public Element[] GetElements()
        {
            return this.elements;
        }

        private void SetElements(Element[] value)
        {
            this.elements = value;
        }

        public ElementsEventArgs(Element[] elements)
        {
            this.SetElements(elements);
        }
    }
}
