/*
 * Two setup steps for a PenDevice. SummaryReport calls _container.A with at().E(), 1000 and 5, and
 * produces a result only when that call returns true. CustomFrontendInit applies a stored Frontend
 * to the device, then calls A with true and a stored setting byte, then waits 30 ms. Both throw
 * ArgumentException for any other container type. Each returns a bare result that carries only the
 * item name and the container.
 */
using System;
using App.ParameterLinks;
using C;
using App.Merging;
using Diagnostics;
using System.Threading;

namespace Firmware2
{
    /// <summary>
    /// mp initialization
    /// </summary>
    class SummaryReport : InitTestBase
    {
        /// <summary>
        /// initial the specific item
        /// </summary>
        public SummaryReport() : base("MP initialization") { }

        public override ReportEntry.TestResult A(DeviceLink _container)
        {
            if (!(_container is PenDevice))
                throw new ArgumentException();

            PenDevice container = _container as PenDevice;

            // A false return yields null rather than a failed result, so callers must handle null.
            if (!_container.A(_container.at().E(), 1000, 5))
                return null;

            return new InitResult(container, this);
        }

        /// <summary>
        /// data class to keep test data
        /// </summary>
        public class InitResult : ReportEntry.TestResult
        {
            public InitResult(DeviceLink container, SummaryReport _item) : base(_item.A(), container) { }
        }
    }

    /// <summary>
    /// Set touch frontend
    /// </summary>
    class CustomFrontendInit : InitTestBase
    {
        /// <summary>
        /// frontend to apply
        /// </summary>
        Frontend frontend;
        
        /// <summary>
        /// Byte passed together with true to container.A once the frontend has been applied.
        /// </summary>
        byte setting;

        /// <summary>
        /// call back function to popup message
        /// </summary>
        Action<object, string> message_event;

        /// <summary>
        /// The null check lets the two-argument constructor leave message_event unset without
        /// failing.
        /// </summary>
        private void RaiseMessage(object sender, string msg)
        {
            if (message_event != null)
                message_event(sender, msg);
        }

        /// <summary>
        /// initial the specific item
        /// </summary>
        public CustomFrontendInit(Frontend _frontend, byte _setting, Action<object, string> _message_event) : base("Mp Custom TouchFrontend")
        {
            frontend = _frontend;
            setting = _setting;
            message_event = _message_event;
            // The message is raised when the item is built, not when it runs.
            RaiseMessage(frontend, "WT0032 CustomTouchFrontend");
        }

        public CustomFrontendInit(Frontend _frontend, byte _setting) : base("Mp Custom TouchFrontend")
        {
            frontend = _frontend;
            setting = _setting;
        }

        public override ReportEntry.TestResult A(DeviceLink _container)
        {
            if (!(_container is PenDevice))
                throw new ArgumentException();

            PenDevice container = _container as PenDevice;

            // The frontend is applied before the setting call, and the thread then blocks for 30
            // ms before the result is returned.
            container.A(frontend);
            container.A(true, setting);
            Thread.Sleep(30);
            return new CustomFrontendResult(container, this);
        }

        /// <summary>
        /// data class to keep test data
        /// </summary>
        public class CustomFrontendResult : ReportEntry.TestResult
        {
            public CustomFrontendResult(DeviceLink container, CustomFrontendInit _item) : base(_item.A(), container) { }
        }
    }
}
