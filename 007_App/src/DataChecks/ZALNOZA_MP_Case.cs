/*
 * Turns raw-input HID reports into pen points and touch frames, using capabilities the device
 * exposes after base initialization. Each reader's Initialize must run first: it finds link
 * collection indices, value ranges and slot collections and stores them for the read methods.
 * ReadEntries and ReadFrames accept a packet only if its device path matches this reader's. They
 * pin the packet buffer, split it into Count reports of SizeHid bytes and decode each report,
 * keeping only non-null results. BufferedSlotReader also carries a partly built frame from one
 * ReadFrame call to the next, so its reports must arrive in order.
 */
namespace DataChecks
{
    /// <summary>
    /// Pen reader. Initialize picks the collections to read values and buttons from, the pressure
    /// range, and whether both tilt axes exist; ReadEntry then turns each report into one PenPoint.
    /// </summary>
    internal class PointTracker : global::Adapters.HidReaderBase
    {
        /// <summary>
        /// startIndex is the collection that position, pressure and tilt are read from; endIndex is
        /// the one button usages are read from. Both stay 0 on a new object if no node matches.
        /// </summary>
        private ushort startIndex,
                       endIndex;
        /// <summary>
        /// Bounds used by ComputeFraction. They stay 0 and 4095 unless Initialize finds usage 48 on
        /// page 13 in the value caps.
        /// </summary>
        private int pressureMin,
                    pressureMax = 4095;
        /// <summary>
        /// True only when both tilt usages, 61 and 62 on page 13, appear in the value caps;
        /// ReadEntry reads tilt only when it is set.
        /// </summary>
        private bool isPaired;

        [global::System.Runtime.CompilerServices.SpecialName]
        public ushort GetStartIndex()
        {
            return this.startIndex;
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        private void SetStartIndex(ushort value)
        {
            this.startIndex = value;
            return;
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        public ushort GetEndIndex()
        {
            return this.endIndex;
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        private void SetEndIndex(ushort value)
        {
            this.endIndex = value;
            return;
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        public bool GetIsPaired()
        {
            return this.isPaired;
        }

        [global::System.Runtime.CompilerServices.SpecialName]
        private void SetIsPaired(bool value)
        {
            this.isPaired = value;
            return;
        }

        public override bool Initialize()
        {
            // Returning here leaves the indices, the pressure range and isPaired at their earlier
            // values.
            if (false == base.Initialize())
            {
                return false;
            }

            // Every link collection node is checked. When several nodes match the same usage the
            // last one wins, and an index with no match keeps its old value.
            for (ushort i = 0; i < this.GetCaps().NumberLinkCollectionNodes; ++i)
            {
                if (13 == this.GetLinkCollectionNodes()[i].LinkUsagePage && 2 == this.GetLinkCollectionNodes()[i].LinkUsage)
                {
                    this.SetStartIndex(i);
                }
                else if (13 == this.GetLinkCollectionNodes()[i].LinkUsagePage && 32 == this.GetLinkCollectionNodes()[i].LinkUsage)
                {
                    this.SetEndIndex(i);
                }
            }

            var hasTiltX = false;
            var hasTiltY = false;

            // Each page-13 value cap can set the pressure range from its Left and Right fields, or
            // mark one tilt axis as present; a later cap with usage 48 overwrites an earlier
            // range.
            foreach (var item in base.GetValueCaps())
            {
                var caps = item;

                if (13 == caps.Page && 48 == caps.NestedAlt.Usage)
                {
                    this.pressureMin = caps.Left;
                    this.pressureMax = caps.Right;
                }

                if (13 == caps.Page && 61 == caps.NestedAlt.Usage)
                {
                    hasTiltX = true;
                }

                if (13 == caps.Page && 62 == caps.NestedAlt.Usage)
                {
                    hasTiltY = true;
                }
            }

            // A single tilt axis is not enough. Without both, ReadEntry sets HasTilt false and
            // works its tilt angles out from raw zeros, which gives -90.
            this.SetIsPaired(hasTiltX && hasTiltY);
            return true;
        }

        /// <summary>
        /// Maps raw pressure linearly onto 0..1 across the device range. With the default 0..4095,
        /// 2048 gives about 0.5001 and 4095 gives 1.0. Values outside the range give results below
        /// 0 or above 1, and equal bounds give infinity or NaN, since the division is done in
        /// float.
        /// </summary>
        public float ComputeFraction(int value)
        {
            return (float) (value - this.pressureMin)/(float) (this.pressureMax - this.pressureMin);
        }

        /// <summary>
        /// Decodes one report of length bytes at report. It always returns a new PenPoint, even
        /// when the reads below fail.
        /// </summary>
        private global::Control.PenPoint ReadEntry(nint report, int length)
        {
            var point = new global::Control.PenPoint();
            point.Reset();

            // All five flags start false and only a matching usage sets one, so a failed or
            // throwing usage read leaves every button off.
            var tipSwitch = new bool();
            var barrelSwitch = new bool();
            var eraser = new bool();
            var invert = new bool();
            var inRange = new bool();

            // The loop below walks the whole array. Entries the native call did not fill keep
            // UsagePage 0 and fail the page-13 test.
            var usages = new global::Device.HidNative.HidpUsageAndPage[this.GetUsageBuffer().Length];
            var usageCount = (uint) this.GetUsageBuffer().Length;

            try
            {
                // Button usages are parsed only when the call returns 1114112, which is 0x110000,
                // the value SlotReader also compares against. Any other result, or an exception,
                // skips them.
                if (1114112L == global::Device.HidNative.GetUsagesEx(0, this.GetEndIndex(), usages, ref usageCount, this.GetPreparsedData(), report, (uint) length))
                {
                    for (var k = 0; k < usages.Length; ++k)
                    {
                        if (13 == usages[k].UsagePage)
                        {
                            // Each listed page-13 usage sets its flag; other usages are ignored,
                            // and a repeated usage just sets the same flag again.
                            switch ((global::Device.HidNative.HidUsageCode) usages[k].Usage)
                            {
                                case global::Device.HidNative.HidUsageCode.UsageCode14:
                                    tipSwitch = true;
                                    break;
                                case global::Device.HidNative.HidUsageCode.UsageCode15:
                                    barrelSwitch = true;
                                    break;
                                case global::Device.HidNative.HidUsageCode.UsageCode11:
                                    eraser = true;
                                    break;
                                case global::Device.HidNative.HidUsageCode.UsageCode16:
                                    invert = true;
                                    break;
                                case global::Device.HidNative.HidUsageCode.UsageCode10:
                                    inRange = true;
                                    break;
                            }
                        }
                    }
                }
            }
            catch (global::System.Exception)
            {
                // Do nothing
            }

            // The status returned by each value read below is not checked; each variable starts at
            // 0 before its read.
            var x = new uint();
            var y = new uint();
            var pressure = new uint();

            // X and Y come from usages 48 and 49 on page 1, and pressure from usage 48 on page 13,
            // all in the startIndex collection.
            global::Device.HidNative.GetUsageValue(0, 1, this.GetStartIndex(), 48, ref x, this.GetPreparsedData(), report, (uint) length);
            global::Device.HidNative.GetUsageValue(0, 1, this.GetStartIndex(), 49, ref y, this.GetPreparsedData(), report, (uint) length);

            global::Device.HidNative.GetUsageValue(0, 13, this.GetStartIndex(), 48, ref pressure, this.GetPreparsedData(), report, (uint) length);

            var tiltX = new uint();
            var tiltY = new uint();
            // Both tilt reads depend on the Initialize result, so raw tilt stays 0 on devices
            // without both axes.
            if (this.GetIsPaired())
            {
                global::Device.HidNative.GetUsageValue(0, 13, this.GetStartIndex(), 61, ref tiltX, this.GetPreparsedData(), report, (uint) length);
                global::Device.HidNative.GetUsageValue(0, 13, this.GetStartIndex(), 62, ref tiltY, this.GetPreparsedData(), report, (uint) length);
            }

            point.RawPosition = new global::System.Drawing.Point((int) x, (int) y);
            point.TipSwitch = (tipSwitch);
            point.Eraser = (eraser);
            point.Invert = (invert);
            point.BarrelSwitch = (barrelSwitch);
            point.InRange = (inRange);
            point.Pressure = (int) pressure;
            // The scaled position uses the base class's ScaleX and ScaleY on the raw coordinates;
            // PressureRatio uses ComputeFraction on the raw pressure.
            point.ScaledPosition = new global::System.Drawing.PointF(this.ScaleX(point.GetRawX()), this.ScaleY(point.GetRawY()));
            point.PressureRatio = this.ComputeFraction((int) pressure);
            point.HasTilt = (this.GetIsPaired());
            // Raw tilt 0..18000 maps to -90..90 degrees, rounded to two decimals. For example, 0
            // gives -90, 4500 gives -45, 9000 gives 0 and 18000 gives 90.
            point.TiltX = (float) global::System.Math.Round(((float) tiltX/18000.0f - 0.5f)*180.0f, 2);
            point.TiltY = (float) global::System.Math.Round(((float) tiltY/18000.0f - 0.5f)*180.0f, 2);

            return point;
        }

        /// <summary>
        /// Returns null if the packet comes from another device (paths are compared ignoring case)
        /// or if no report gives a point. Otherwise it returns one point per report, in report
        /// order.
        /// </summary>
        public global::Control.PenPoint[] ReadEntries(global::Device.RawInputPacket packet)
        {
            if (0 == global::System.String.Compare(this.GetDevicePath(), packet.DevicePath, true))
            {
                // The packet holds count reports of size bytes each, back to back. Report i starts
                // size*i bytes into the pinned buffer, so with size 10 the third report starts at
                // offset 20.
                var count = packet.Input.Data.Hid.Count;
                var size = packet.Input.Data.Hid.SizeHid;

                global::Control.PenPoint point;
                var found = 0;
                var points = new global::Control.PenPoint[count];

                // The buffer stays pinned only inside this block, so every address derived from it
                // is used before the block ends.
                using (var buffer = new global::App.FlashImage.PinnedBuffer(packet.Buffer))
                {
                    for (var index = 0; index < count; ++index)
                    {
                        point = this.ReadEntry(buffer + size*index, size);

                        if (null != point) points[found++] = point;
                    }
                }

                // The array is trimmed to the number of points found, so 4 reports giving 3 points
                // return 3 entries. When nothing is found the result is null, not an empty array.
                if (0 == found)
                {
                    points = null;
                }
                else
                {
                    global::System.Array.Resize(ref points, found);
                }

                return points;
            }

            return null;
        }
    }

    /// <summary>
    /// Touch reader for a top-level collection of usage 5 on page 13. Each slot is a link
    /// collection of usage 34, and each report gives a TouchFrame with one contact per slot.
    /// </summary>
    internal class SlotReader : global::Adapters.HidReaderBase
    {
        public override bool Initialize()
        {
            if (false == base.Initialize())
            {
                return false;
            }

            // Both counts are cleared before the usage check. A device that fails the check is
            // left with a limit of 0, and ReadFrames then returns null.
            this.SetMaxContactCount(0);
            this.SetSlotCount(0);

            if (13 == this.GetUsagePage() && 5 == this.GetUsage())
            {
                for (var i = 0; i < this.GetValueCaps().Length; ++i)
                {
                    // A value cap with these four field values gives the contact limit from its
                    // Right field; if several match, the last one is kept.
                    if (13 == this.GetValueCaps()[i].Scale && 5 == this.GetValueCaps()[i].Max && 0 == this.GetValueCaps()[i].Count && 84 ==
                        this.GetValueCaps()[i].NestedAlt.Usage)
                    {
                        this.SetMaxContactCount(this.GetValueCaps()[i].Right);
                    }
                }

                var collections = new global::System.Collections.Generic.List<ushort>();

                // Matching nodes are stored in node order, and slot k in ReadFrame reads
                // collection k of that list. For example, nodes 3, 7 and 11 give three slots
                // mapped to those nodes.
                for (ushort node = 0; node < this.GetCaps().NumberLinkCollectionNodes; ++node)
                {
                    if (13 == this.GetLinkCollectionNodes()[node].LinkUsagePage && 34 == this.GetLinkCollectionNodes()[node].LinkUsage)
                    {
                        var slots = this.GetSlotCount();
                        this.SetSlotCount(slots + 1);

                        collections.Add(node);
                    }
                }

                this.SetSlotCollections(collections.ToArray());

                // Without a contact-count cap, the limit falls back to the number of slots, so
                // five slot collections give a limit of 5.
                if (this.GetMaxContactCount() <= 0)
                {
                    this.SetMaxContactCount(this.GetSlotCount());
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Decodes one report. Scan time and contact count come from link collection 0, then each
        /// slot's tip, X, Y and contact id come from that slot's own collection.
        /// </summary>
        public global::Control.TouchFrame ReadFrame(nint report, int length)
        {
            var scanTime = new uint();
            var contactCount = new uint();

            global::Device.HidNative.GetUsageValue(0, 13, 0, 86, ref scanTime, this.GetPreparsedData(), report, (uint) length);
            global::Device.HidNative.GetUsageValue(0, 13, 0, 84, ref contactCount, this.GetPreparsedData(), report, (uint) length);

            // A report that claims more contacts than the limit is dropped by returning null; for
            // example, a count of 7 with a limit of 5.
            if ((long) contactCount > this.GetMaxContactCount())
            {
                return null;
            }

            var frame = new global::Control.TouchFrame((int) contactCount, this.GetMaxContactCount());
            frame.Reset();

            // Scan time is cut to its low 16 bits.
            frame.ScanTime = (ushort) scanTime;

            // Every slot is filled even when the reported count is smaller; the count reaches the
            // frame separately, through its constructor.
            for (var slot = 0; slot < this.GetSlotCount(); ++slot)
            {
                var usage = (ushort) 0;
                // A usageCount of 1 lets GetUsages return at most one button usage per slot. tip
                // is set only when the call returns 0x110000 and that usage is 66.
                var usageCount = 1u;
                var tip = false;

                if (0x110000 == global::Device.HidNative.GetUsages(0, 13, this.GetSlotCollections()[slot], ref usage, ref usageCount, this.GetPreparsedData(), report, (uint) length) &&
                    66 == usage)
                {
                    tip = true;
                }

                var x = 0u;
                var y = 0u;
                var contactId = 0u;

                global::Device.HidNative.GetUsageValue(0, 1, this.GetSlotCollections()[slot], 48, ref x, this.GetPreparsedData(), report, (uint) length);
                global::Device.HidNative.GetUsageValue(0, 1, this.GetSlotCollections()[slot], 49, ref y, this.GetPreparsedData(), report, (uint) length);

                // The contact id is cast to byte, so only its low 8 bits reach the TouchContact;
                // for example, 300 becomes 44.
                global::Device.HidNative.GetUsageValue(0, 13, this.GetSlotCollections()[slot], 81, ref contactId, this.GetPreparsedData(), report, (uint) length);

                frame.Contacts[slot] = new global::Control.TouchContact((byte) contactId, (int) x, (int) y,
                                     this.ScaleX((int) x), this.ScaleY((int) y), tip);
            }

            frame.Complete();

            return frame;
        }

        /// <summary>
        /// Splits the packet in the same way as PointTracker.ReadEntries. It first returns null
        /// when the limit is 0 or less, which is the state Initialize leaves after rejecting the
        /// device.
        /// </summary>
        public global::Control.TouchFrame[] ReadFrames(global::Device.RawInputPacket packet)
        {
            if (this.GetMaxContactCount() <= 0)
            {
                return null;
            }

            if (0 == global::System.String.Compare(this.GetDevicePath(), packet.DevicePath, true))
            {
                var count = packet.Input.Data.Hid.Count;
                var size = packet.Input.Data.Hid.SizeHid;

                var frame = (global::Control.TouchFrame) null;
                var found = 0;
                var frames = new global::Control.TouchFrame[count];

                using (var buffer = new global::App.FlashImage.PinnedBuffer(packet.Buffer))
                {
                    for (var index = 0; index < count; ++index)
                    {
                        frame = this.ReadFrame(buffer + size*index, size);

                        if (null != frame) frames[found++] = frame;
                    }
                }

                if (0 == found)
                {
                    frames = null;
                }
                else
                {
                    global::System.Array.Resize(ref frames, found);
                }

                return frames;
            }

            return null;
        }
    }

    /// <summary>
    /// Touch reader for a top-level collection of usage 4 on page 13, whose reports can hold fewer
    /// slots than there are contacts. A report that announces the total starts a frame, and
    /// following reports with count 0 add their slots to it until the total is covered.
    /// </summary>
    internal class BufferedSlotReader : global::Adapters.HidReaderBase
    {
        /// <summary>
        /// The frame being built and the contacts still expected. Both persist across ReadFrame
        /// calls and are cleared when a frame is returned or the sequence breaks.
        /// </summary>
        private global::Control.TouchFrame pendingFrame;
        private int remainingContacts;

        public override bool Initialize()
        {
            if (false == base.Initialize())
            {
                return false;
            }

            this.SetMaxContactCount(0);
            this.SetSlotCount(0);

            // Same setup as SlotReader.Initialize, except that the top-level usage is 4 and the
            // contact-count cap must have Max 4.
            if (13 == this.GetUsagePage() && 4 == this.GetUsage())
            {
                for (var i = 0; i < this.GetValueCaps().Length; ++i)
                {
                    if (13 == this.GetValueCaps()[i].Scale && 4 == this.GetValueCaps()[i].Max && 0 == this.GetValueCaps()[i].Count && 84 ==
                        this.GetValueCaps()[i].NestedAlt.Usage)
                    {
                        this.SetMaxContactCount(this.GetValueCaps()[i].Right);
                    }
                }

                var collections = new global::System.Collections.Generic.List<ushort>();

                for (ushort node = 0; node < this.GetCaps().NumberLinkCollectionNodes; ++node)
                {
                    if (13 == this.GetLinkCollectionNodes()[node].LinkUsagePage && 34 == this.GetLinkCollectionNodes()[node].LinkUsage)
                    {
                        var slots = this.GetSlotCount();
                        this.SetSlotCount(slots + 1);

                        collections.Add(node);
                    }
                }

                this.SetSlotCollections(collections.ToArray());

                if (this.GetMaxContactCount() <= 0)
                {
                    this.SetMaxContactCount(this.GetSlotCount());
                }

                return true;
            }

            return false;
        }

        public global::Control.TouchFrame ReadFrame(nint report, int length)
        {
            var scanTime = new uint();
            var contactCount = new uint();

            global::Device.HidNative.GetUsageValue(0, 13, 0, 86, ref scanTime, this.GetPreparsedData(), report, (uint) length);
            global::Device.HidNative.GetUsageValue(0, 13, 0, 84, ref contactCount, this.GetPreparsedData(), report, (uint) length);

            if ((long) contactCount > this.GetMaxContactCount())
            {
                return null;
            }

            var frame = new global::Control.TouchFrame((int) contactCount, this.GetMaxContactCount());
            frame.Reset();

            frame.ScanTime = (ushort) scanTime;

            for (var slot = 0; slot < this.GetSlotCount(); ++slot)
            {
                var usage = (ushort) 0;
                var usageCount = 1u;
                var tip = false;

                if (0x110000 == global::Device.HidNative.GetUsages(0, 13, this.GetSlotCollections()[slot], ref usage, ref usageCount, this.GetPreparsedData(), report, (uint) length) &&
                    66 == usage)
                {
                    tip = true;
                }

                var x = 0u;
                var y = 0u;
                var contactId = 0u;

                global::Device.HidNative.GetUsageValue(0, 1, this.GetSlotCollections()[slot], 48, ref x, this.GetPreparsedData(), report, (uint) length);
                global::Device.HidNative.GetUsageValue(0, 1, this.GetSlotCollections()[slot], 49, ref y, this.GetPreparsedData(), report, (uint) length);

                global::Device.HidNative.GetUsageValue(0, 13, this.GetSlotCollections()[slot], 81, ref contactId, this.GetPreparsedData(), report, (uint) length);

                frame.Contacts[slot] = new global::Control.TouchContact((byte) contactId, (int) x, (int) y, this.ScaleX((int) x),
                                     this.ScaleY((int) y), tip);
            }

            // When one report can hold every contact, no joining is needed: any pending frame is
            // discarded and this frame is returned whole.
            if (this.GetSlotCount() >= this.GetMaxContactCount())
            {
                this.pendingFrame = null;
                frame.Complete();
                return frame;
            }

            // Starting a new frame works as follows. A count of 0 is ignored, and a count that
            // fits in the slots is returned at once. A larger count becomes the pending frame, and
            // the contacts left over are recorded; count 5 with 2 slots leaves 3.
            if (null == this.pendingFrame)
            {
                if (frame.GetContactCount() <= 0) return null;

                if (frame.GetContactCount() <= this.GetSlotCount())
                {
                    frame.Complete();
                    return frame;
                }

                this.pendingFrame = frame;
                this.remainingContacts = frame.GetContactCount() - this.GetSlotCount();

                return null;
            }

            // A follow-up report has count 0. While more contacts remain than one report holds,
            // its slots are appended and the remainder drops by the slot count.
            if (0 == frame.GetContactCount() && this.remainingContacts > this.GetSlotCount())
            {
                this.pendingFrame.Append(frame);
                this.remainingContacts -= this.GetSlotCount();

                return null;
            }

            // The last follow-up completes the frame. With 2 slots and 5 contacts, the first
            // report leaves 3, the second leaves 1, and the third is appended before the joined
            // frame is returned.
            if (0 == frame.GetContactCount() && this.remainingContacts <= this.GetSlotCount())
            {
                this.pendingFrame.Append(frame);

                frame = this.pendingFrame;
                this.pendingFrame = null;
                this.remainingContacts = 0;

                frame.Complete();

                return frame;
            }

            // A nonzero count while a frame is pending breaks the sequence, and both the pending
            // frame and this report are discarded.
            this.pendingFrame = null;
            this.remainingContacts = 0;

            return null;
        }

        /// <summary>
        /// Splits packets as SlotReader.ReadFrames does. Because ReadFrame runs once per report, in
        /// order, a frame can start in one packet and be finished in a later one.
        /// </summary>
        public global::Control.TouchFrame[] ReadFrames(global::Device.RawInputPacket packet)
        {
            if (this.GetMaxContactCount() <= 0)
            {
                return null;
            }

            if (0 == global::System.String.Compare(this.GetDevicePath(), packet.DevicePath, true))
            {
                var count = packet.Input.Data.Hid.Count;
                var size = packet.Input.Data.Hid.SizeHid;

                var frame = (global::Control.TouchFrame) null;
                var found = 0;
                var frames = new global::Control.TouchFrame[count];

                using (var buffer = new global::App.FlashImage.PinnedBuffer(packet.Buffer))
                {
                    for (var index = 0; index < count; ++index)
                    {
                        frame = this.ReadFrame(buffer + size*index, size);

                        if (null != frame) frames[found++] = frame;
                    }
                }

                if (0 == found)
                {
                    frames = null;
                }
                else
                {
                    global::System.Array.Resize(ref frames, found);
                }

                return frames;
            }

            return null;
        }
    }
}
