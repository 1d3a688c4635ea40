/*
 * Reads an image header from a byte array at a given offset. The constructor stores the array and
 * offset and calls LoadHeader, which accepts the header only if its record checksum verifies; only
 * then are SensorBlock fields copied into the offset, length and checksum values FirmwareImage
 * uses. A header that fails leaves every value 0 and IsValid false. ReadRecordSize is a static
 * probe used to choose between the two header offsets.
 */
using System;
using System.Runtime.InteropServices;

namespace App.FlashImage {
  class ImageHeader {
    /// <summary>
    /// The two places a header may start; FirmwareImage picks one using ReadRecordSize.
    /// </summary>
    public const int SmallHeaderOffset = 0x10;
    public const int LargeHeaderOffset = 0x1000;

    private byte[] data;
    private int offset;
    private uint imageLength;
    private uint imageChecksum;
    private uint bodyOffset;
    private uint bodyLength;
    private uint bodyCrc;
    private uint mapOffset;
    private uint mapLength;
    private uint mapCrc;
    private uint parameterOffset;
    private uint parameterLength;
    private uint backupOffset;
    private bool headerValid;

    static public int RecordSize() {
      return Marshal.SizeOf(typeof(SensorBlock));
    }

    public byte[] Data() { return data; }
    private void SetData(byte[] value) { data = value; }
    public uint ImageLength() { return imageLength; }
    private void SetImageLength(uint value) { imageLength = value; }
    public uint ImageChecksum() { return imageChecksum; }
    private void SetImageChecksum(uint value) { imageChecksum = value; }
    /// <summary>
    /// Fixed at 0x100, not read from the header.
    /// </summary>
    public uint SectorSize() { return 0x0100; }
    public uint BodyOffset() { return bodyOffset; }
    private void SetBodyOffset(uint value) { bodyOffset = value; }
    public uint BodyLength() { return bodyLength; }
    private void SetBodyLength(uint value) { bodyLength = value; }
    public uint BodyCrc() { return bodyCrc; }
    private void SetBodyCrc(uint value) { bodyCrc = value; }
    public uint MapOffset() { return mapOffset; }
    private void SetMapOffset(uint value) { mapOffset = value; }
    public uint MapLength() { return mapLength; }
    private void SetMapLength(uint value) { mapLength = value; }
    public uint MapCrc() { return mapCrc; }
    private void SetMapCrc(uint value) { mapCrc = value; }
    public uint ParameterOffset() { return parameterOffset; }
    private void SetParameterOffset(uint value) { parameterOffset = value; }
    public uint ParameterLength() { return parameterLength; }
    private void SetParameterLength(uint value) { parameterLength = value; }
    public uint BackupOffset() { return backupOffset; }
    private void SetBackupOffset(uint value) { backupOffset = value; }
    public bool HeaderValid() { return headerValid; }
    private void SetHeaderValid(bool value) { headerValid = value; }
    public bool IsValid() { return HeaderValid(); }

    public ImageHeader(byte[] data, int offset = 0) {
      SetData(data);
      this.offset = offset;
      LoadHeader();
    }

    static public int ReadRecordSize(byte[] buffer, int offset) {
      // Needs 12 bytes from offset because it reads an Int32 at offset+8; at 0x10 that means a
      // buffer of at least 0x1C bytes. A short buffer gives -1 instead of an exception, and
      // BitConverter uses the machine's byte order.
      if (buffer.Length >= offset + 12) {
        return BitConverter.ToInt32(buffer, offset + 8);
      } else {
        return -1;
      }
    }

    protected void LoadHeader() {
      // The checksum is verified before any field is read, so a failing header never supplies
      // offsets.
      SetHeaderValid(FirmwareImage.VerifyRecordCrc(Data(), offset));
      if (HeaderValid()) {
        SensorBlock header;
        BufferHelper.ReadStruct(Data(), offset, out header);

        // Image length comes from the nested Header's Offset field; the other values map one to
        // one from named SensorBlock fields.
        SetImageLength((uint)header.Header.Offset);
        SetImageChecksum(header.LevelC);
        SetBodyOffset(header.Timestamp);
        SetBodyLength(header.Counter);
        SetBodyCrc(header.LevelB);
        SetMapOffset(header.LevelD);
        SetMapLength(header.LevelE);
        SetMapCrc(header.LevelF);
        SetParameterOffset(header.LevelH);
        SetParameterLength(header.LevelI);
        SetBackupOffset(header.LevelJ);
      }
    }
  }
}
