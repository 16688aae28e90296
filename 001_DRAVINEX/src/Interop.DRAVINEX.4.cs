namespace DRAVINEX
{
    using System.Runtime.InteropServices;


    /// <summary>
    /// Sequential with Pack 4 fixes field order and offsets; reordering breaks native layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential,Pack = 4), Guid("73BD5F8B-5894-4F4E-895C-D65FEDFF121E")]
    public struct TSyRec
    {
        public int SymbID;
        public int UTCDiff;
        public int Compression;
        public short isExport;
        public short isEoP;
    }
}
