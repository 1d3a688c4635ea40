/*
 * Defines fixed sets of dump targets that a view set offers for selection. Each target is built
 * from a label, a measure enum value and two integers, then handed to an inherited SetViewN method
 * inside a constructor. ChannelPresets fills fourteen view slots per instance and also keeps three
 * shared static targets, built once in its static constructor. InvalidChannelPresets fills six
 * slots with identical Invalid targets, and BasicChannelPresets fills three. Nothing here reads
 * the targets back; only the view sets and the static getters expose them.
 */
namespace App.Test
{
    /// <summary> Dropdown list for show select. </summary>
    internal class ChannelPresets : C.FullViewSet
    {
        /// <summary>
        /// Shared across the program and assigned only in the static constructor, because their
        /// setters are private; after type initialization callers can read them but not replace
        /// them.
        /// </summary>
        private static C.DumpTarget busPreset;
        private static C.DumpTarget butPreset;
        private static C.DumpTarget buuPreset;

        /// <summary>
        /// Returns the shared Raw target; the runtime runs the static constructor before this first
        /// static access, so the field is already assigned when read.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public static C.DumpTarget GetBusPreset()
        {
            return busPreset;
        }
        [System.Runtime.CompilerServices.SpecialName]
        private static void SetBusPreset(C.DumpTarget n)
        {
            busPreset = n;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public static C.DumpTarget GetButPreset()
        {
            return butPreset;
        }
        [System.Runtime.CompilerServices.SpecialName]
        private static void SetButPreset(C.DumpTarget n)
        {
            butPreset = n;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public static C.DumpTarget GetBuuPreset()
        {
            return buuPreset;
        }
        [System.Runtime.CompilerServices.SpecialName]
        private static void SetBuuPreset(C.DumpTarget n)
        {
            buuPreset = n;
        }

        /// <summary>
        /// Runs once, before the first use of the type. Each call creates its own DumpTarget, so
        /// the instance views built below are separate objects from these shared ones, even where
        /// the arguments match.
        /// </summary>
        static ChannelPresets()
        {
            SetBusPreset(new C.DumpTarget("Raw",
                                          App.Sweep.MeasureKind.Raw,
                                          0,
                                          255));

            SetButPreset(new C.DumpTarget("Reference",
                                          App.Sweep.MeasureKind.Reference,
                                          0,
                                          255));

            SetBuuPreset(new C.DumpTarget("Delta",
                                          App.Sweep.MeasureKind.Delta,
                                          -128,
                                          127));
        }

        /// <summary>
        /// Each instance gets fresh targets for fourteen slots, from Raw through Differential. The
        /// SetViewN call that builds a target fixes the slot it lands in, so reordering or
        /// renumbering these calls changes what each slot shows.
        /// </summary>
        public ChannelPresets()
        {
            // Slots one to three are set through base and the rest through this; both reach the
            // inherited setters, since this class declares no SetViewN of its own.
            base.SetView1(new C.DumpTarget("Raw",
                                           App.Sweep.MeasureKind.Raw,
                                           0,
                                           255));

            base.SetView2(new C.DumpTarget("Reference",
                                           App.Sweep.MeasureKind.Reference,
                                           0,
                                           255));

            base.SetView3(new C.DumpTarget("Processed",
                                           App.Sweep.MeasureKind.Processed,
                                           0,
                                           128));

            this.SetView4(new C.DumpTarget("Delta",
                                           App.Sweep.MeasureKind.Delta,
                                           -127,
                                           128));

            this.SetView5(new C.DumpTarget("PositiveHalfwave",
                                           App.Sweep.MeasureKind.Processed,
                                           0,
                                           128));

            this.SetView6(new C.DumpTarget("NegativeHalfwave",
                                           App.Sweep.MeasureKind.NegativeHalfwave,
                                           0,
                                           128));

            this.SetView7(new C.DumpTarget("Filtered",
                                           App.Sweep.MeasureKind.Filtered,
                                           -127,
                                           128));

            this.SetView8(new C.DumpTarget("Noise",
                                           App.Sweep.MeasureKind.Noise,
                                           0,
                                           255));

            this.SetView9(new C.DumpTarget("Upsampled",
                                           App.Sweep.MeasureKind.Upsampled,
                                           -127,
                                           128));

            // The two region targets take 0 and 1 as their integer pair, unlike the byte-wide
            // pairs used for the other slots.
            this.SetView10(new C.DumpTarget("ThumbPalmRegion",
                                            App.Sweep.MeasureKind.ThumbPalmRegion,
                                            0,
                                            1));

            this.SetView11(new C.DumpTarget("WaterRegion",
                                            App.Sweep.MeasureKind.WaterRegion,
                                            0,
                                            1));

            this.SetView12(new C.DumpTarget("Debug0",
                                            App.Sweep.MeasureKind.Debug0,
                                            0,
                                            255));

            this.SetView13(new C.DumpTarget("Debug1",
                                            App.Sweep.MeasureKind.Debug1,
                                            0,
                                            255));

            this.SetView14(new C.DumpTarget("Differential",
                                            App.Sweep.MeasureKind.Differential,
                                            -127,
                                            128));
        }
    }


    /// <summary>
    /// Fills six view slots with separate targets that all share the same label, the
    /// MeasureLimit.Invalid value and the pair 0 and 4095, so every slot in this set shows the same
    /// kind of entry.
    /// </summary>
    internal class InvalidChannelPresets : C.ExtendedViewSet
    {
        public InvalidChannelPresets()
        {
            this.SetView1(new C.DumpTarget("Invalid",
                                           App.Sweep.MeasureLimit.Invalid,
                                           0,
                                           4095));

            this.SetView2(new C.DumpTarget("Invalid",
                                           App.Sweep.MeasureLimit.Invalid,
                                           0,
                                           4095));

            this.SetView3(new C.DumpTarget("Invalid",
                                           App.Sweep.MeasureLimit.Invalid,
                                           0,
                                           4095));

            this.SetView4(new C.DumpTarget("Invalid",
                                           App.Sweep.MeasureLimit.Invalid,
                                           0,
                                           4095));

            this.SetView5(new C.DumpTarget("Invalid",
                                           App.Sweep.MeasureLimit.Invalid,
                                           0,
                                           4095));

            this.SetView6(new C.DumpTarget("Invalid",
                                           App.Sweep.MeasureLimit.Invalid,
                                           0,
                                           4095));
        }
    }

    /// <summary>
    /// A smaller set of three slots built from MeasureUnit values rather than MeasureKind; here
    /// Delta takes 0 and 255, the same pair as Raw and Reference.
    /// </summary>
    internal class BasicChannelPresets : C.BasicViewSet
    {
        public BasicChannelPresets()
        {
            this.SetView1(new C.DumpTarget("Raw",
                                           App.Sweep.MeasureUnit.Raw,
                                           0,
                                           255));

            this.SetView2(new C.DumpTarget("Reference",
                                           App.Sweep.MeasureUnit.Reference,
                                           0,
                                           255));

            this.SetView3(new C.DumpTarget("Delta",
                                           App.Sweep.MeasureUnit.Delta,
                                           0,
                                           255));
        }
    }

}
