/*
 * Threshold test item named SinglePointTest that adds no settings of its own, reuses every
 * ThresholdTestBase limit and setting, and hands itself to a SinglePointRunner.
 */
using System.Drawing.Imaging;
using System.Timers;
using System.Windows.Forms;
using System.Security.Cryptography;
using DeviceAccess;
using Inspection.Core;
using LogFormat;
using Newtonsoft.Json;

namespace Inspection.Tests
{
    class SinglePointTest2 : Inspection.Core.ThresholdTestBase
    {
        /// <summary>
        /// Uses the base default flag of true.
        /// </summary>
        public SinglePointTest2()
            : base("SinglePointTest")
        {
        }

        public SinglePointTest2(SinglePointTest2 source)
            : base(source)
        {
        }

        public override App.ParameterLinks.IMapView CreateRunner()
        {
            return new Inspection.Core.SinglePointRunner(this);
        }
    }
}
