/*
 * Holds fixed alignment sizes, set once by the constructor, and tests an address against three of
 * them by remainder.
 */
namespace App.FlashImage {
  class AlignmentRules {
    private int sectorAlignment;
    private int pageAlignment;
    private int blockAlignment;
    private int parameterAlignment;
    private int headerAlignment;

    public int SectorAlignment() { return sectorAlignment; }
    protected void SetSectorAlignment(int value) { sectorAlignment = value; }
    public int PageAlignment() { return pageAlignment; }
    protected void SetPageAlignment(int value) { pageAlignment = value; }
    public int BlockAlignment() { return blockAlignment; }
    protected void SetBlockAlignment(int value) { blockAlignment = value; }
    public int ParameterAlignment() { return parameterAlignment; }
    protected void SetParameterAlignment(int value) { parameterAlignment = value; }
    public int HeaderAlignment() { return headerAlignment; }
    protected void SetHeaderAlignment(int value) { headerAlignment = value; }

    public AlignmentRules() {
      // Each size is a power of two: 0x40000, 0x100, 0x1000, 0x8000 and 0x10000.
      SetSectorAlignment(0x40000);
      SetPageAlignment(0x0100);
      SetBlockAlignment(0x1000);
      SetParameterAlignment(0x8000);
      SetHeaderAlignment(0x10000);
    }

    /// <summary>
    /// An address passes only when it is an exact multiple: 0x3000 % 0x1000 is 0, so it is block
    /// aligned, while 0x3000 % 0x8000 is 0x3000, so IsParameterAligned returns false for it.
    /// Address 0 passes every check.
    /// </summary>
    public bool IsBlockAligned(uint address) {
      return ((address % BlockAlignment()) == 0);
    }

    public bool IsParameterAligned(uint address) {
      return ((address % ParameterAlignment()) == 0);
    }

    public bool IsHeaderAligned(uint address) {
      return ((address % HeaderAlignment()) == 0);
    }
  }
}
