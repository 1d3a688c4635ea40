using Capture;

namespace DeviceAccess
{
    /// <summary>
    /// Picks which channels and axes are offered for capture, based on whether the DUT map is
    /// multi-AFE.
    /// </summary>
    class SignalChannelSet : ImageBuffers
    {
        public SignalChannelSet()
        {
            Channels = new FullChannelTable();
            Lanes = null;
            Axes = new BasicChannelTable();

            // On single-AFE parts there are four value channels with the flag false and no index
            // array. Multi-AFE parts get nine channels plus three axes, all flagged true.
            if (!SelsaTiaGui.Program.Settings.DutMaps.MultiAfe_P3())
            {
                SetValueArray(new object[]
                {
                    new LabeledItem( Channels.GetChannel1(), false ),
                    new LabeledItem( Channels.GetChannel2(), false ),
                    new LabeledItem( Channels.GetChannel4(), false ),
                    new LabeledItem( Channels.GetChannel3(), false ),
                });
            }
            else
            {
                SetValueArray(new object[]
                {
                    new LabeledItem( Channels.GetChannel1(), true ),
                    new LabeledItem( Channels.GetChannel2(), true ),
                    new LabeledItem( Channels.GetChannel4(), true ),
                    new LabeledItem( Channels.GetChannel7(), true ),
                    new LabeledItem( Channels.GetChannel3(), true ),
                    new LabeledItem( Channels.GetChannel9(), true ),
                    new LabeledItem( Channels.GetChannel17(), true ),
                    new LabeledItem( Channels.GetChannel12(), true ),
                    new LabeledItem( Channels.GetChannel13(), true ),
                });

                SetIndexArray(new object[]
                {
                    new LabeledItem( Axes.GetAxis1(), true ),
                    new LabeledItem( Axes.GetAxis2(), true ),
                    new LabeledItem( Axes.GetAxis3(), true ),
                });
            }

            // The flag array is always cleared, whichever branch ran.
            SetFlagArray((object[])null);
        }
    }
}
