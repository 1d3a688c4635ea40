/*
 * Area test item named SmallAreaUniformChk that takes its spacing, area range and uniform
 * tolerance from AreaTestBase and hands itself to a SmallAreaRunner.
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
    class SmallAreaUniformChk : Inspection.Core.AreaTestBase
    {
        public SmallAreaUniformChk()
            : base("SmallAreaUniformChk")
        {
        }

        /// <summary>
        /// Base state and the four area settings are copied through AreaTestBase; this class adds
        /// no fields of its own.
        /// </summary>
        public SmallAreaUniformChk(SmallAreaUniformChk source)
            : base(source)
        {
        }

        public override App.ParameterLinks.IMapView CreateRunner()
        {
            return new Inspection.Core.SmallAreaRunner(this);
        }
    }
}
