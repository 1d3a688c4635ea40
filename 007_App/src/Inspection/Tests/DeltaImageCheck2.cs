/*
 * Image-check test item named DeltaImageCheck that carries an index and passes it, together with
 * itself, to a DeltaImageRunner2 from CreateRunner.
 */
using System.Drawing.Imaging;
using System.Timers;
using System.Windows.Forms;
using System.Security.Cryptography;
using DeviceAccess;
using Inspection.Core;
using LogFormat;
using Newtonsoft.Json;
using App.Sweep;

namespace Inspection.Tests
{
    class DeltaImageCheck2 : Firmware2.ImageCheckBase
    {
        /// <summary>
        /// Set by both constructors; the copy constructor takes it as an argument rather than from
        /// source, so a copy can be given a different index.
        /// </summary>
        private int index;

        public DeltaImageCheck2(int index)
            : base("DeltaImageCheck")
        {
            this.index = index;
        }

        public DeltaImageCheck2(int index, DeltaImageCheck2 source)
            : base(source)
        {
            this.index = index;
        }

        public override App.ParameterLinks.IMapView CreateRunner()
        {
            return new Firmware2.DeltaImageRunner2(index, this);
        }
    }
}
