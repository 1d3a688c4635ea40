/*
 * Groups public ushort index, count, marker and offset fields with three bool flags; nothing here
 * reads, checks or relates them.
 */
namespace App.Merging
{
    class RecordLayout
    {
        public ushort FirstIndex;
        public ushort FirstCount;
        public ushort SecondIndex;
        public ushort SecondCount;
        public ushort Marker;
        public ushort Offset;
        public bool HasPrimary;
        public bool HasSecondary;
        public bool HasTertiary;
        public ushort LastIndex;
        public ushort LastCount;

        /// <summary>
        /// Sets nothing, so every number starts at zero and every flag at false.
        /// </summary>
        public RecordLayout()
        {
            
        }
    }
}
