/*
 * Image segment type deriving from App.Merging.W in which every member yields a fixed value
 * whatever its input. Both constructors leave the segment list null and Payload is never assigned.
 * Verify and Validate return false, and Resolve and Size return 0.
 */
using System.Collections.Generic;

namespace Axis.Config
{
    class FrameSet : global::App.Merging.W
    {

        #region Parameter
        protected List<global::App.ParameterLinks.DataSegment> FrameList;
        public byte[] Payload
        {
            get { return payload; }
        }
        protected byte[] payload;

        public List<global::App.ParameterLinks.DataSegment> Frames
        {
            get { return FrameList; }
        }
        #endregion

        #region Constructor
        public FrameSet(byte[] buf, global::ConfigFiles.ScanDevice dev = null)
        {
            // LoadFrames returns null and never reads buf or dev, so Frames is null after this
            // constructor.
            this.FrameList = this.LoadFrames(buf, dev);
        }

        internal List<global::App.ParameterLinks.DataSegment> LoadFrames(byte[] buf, global::ConfigFiles.ScanDevice dev = null)
        {
            return null;
        }

        /// <summary>
        /// All arguments are ignored, and FrameList and payload keep their default null.
        /// </summary>
        public FrameSet(uint MI,
            uint SI,
            uint CI, 

            global::App.Merging.ImageData opt, 
            global::App.Merging.ImageData state,
            uint desI = 0,
            uint rf1 = 0, 
            uint rf2 = 0)
        {
        }

        public bool Verify(uint MI,
            uint SI,
            global::App.Merging.ImageData opt,
            uint sizeInBytes,
            global::Flash.PackOptions state)
        {
            return false;
        }

        #endregion

        #region Child API
        internal override bool Validate(global::App.Merging.W.lb bf)
        {

            return false;
        }
        internal override uint Resolve(uint rawAddress, uint a16Idx)
        {

            return 0;
        }
        internal override uint Size()
        {

            return 0;
        }
        #endregion
    }
}
