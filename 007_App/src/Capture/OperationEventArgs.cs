/*
 * Event payload carrying one Operation value set in the constructor; the private setter leaves
 * handlers able only to read it.
 */
using System;
using Hardware.Callbacks;

namespace Capture
{
    internal sealed class OperationEventArgs : EventArgs
    {
        private Operation operation;

        public Operation GetOperation()
        {
            return this.operation;
        }

        private void SetOperation(Operation value)
        {
            this.operation = value;
        }

        public OperationEventArgs(Operation operation)
        {
            this.SetOperation(operation);
        }
    }
}
