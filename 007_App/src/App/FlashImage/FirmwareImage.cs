/*
 * Loads, composes and checks a flash image held as one byte array. A constructor locates an
 * ImageHeader inside the bytes and takes offsets and lengths from it; the three Validate methods
 * then verify checksums and records at those offsets and store each result in a boolean flag.
 * DescribeStatus and Summarize only read those flags, so their reports mean something only after
 * validation has run. ValidateBackup reads flags written by ValidateParameter, so the parameter
 * check must come first, as ValidateImage and LoadFile do. Static helpers read, write and split
 * image files.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;
using Capture;
using CheckFramework;

namespace App.FlashImage {
  class FirmwareImage {
    /// <summary>
    /// Compared byte for byte with the start of the image by HasSignature; its length is what
    /// SignatureLength reports.
    /// </summary>
    public static readonly byte[] SignatureBytes = {
            0x8E, 0xED, 0xD6, 0x97, 0xC4, 0x06, 0x79, 0x17,
            0xA6, 0x6E, 0xB5, 0x76, 0x6F, 0x01, 0xE1, 0x57
        };
    /// <summary>
    /// Upper limit of 512 KiB on a file read by LoadFile and on the end of a parameter or backup
    /// block placed by the composing constructor.
    /// </summary>
    private const int MaxImageSize = 0x80000;
    private ImageHeader imageHeader;
    private byte[] data;
    /// <summary>
    /// Validation flags start false and are written by the Validate methods; only the parameter
    /// presence, parameter section and backup presence flags are set by the constructors.
    /// </summary>
    private bool imageSignatureValid;
    private bool fastbootValid;
    private bool parameterMapValid;
    private bool mainFirmwareValid;
    private bool parameterPresent;
    private bool parameterSectionValid;
    private bool backupPresent;
    private bool parameterValid;
    private bool parameterMapMatches;
    private bool backupHeaderValid;
    private bool backupSectionInRange;
    private bool backupMatches;

    static public int SignatureLength() {
      return SignatureBytes.Length;
    }

    public byte[] Data() { return data; }
    private void SetData(byte[] value) { data = value; }
    public uint ImageLength() { return imageHeader.ImageLength(); }
    public uint ImageChecksum() { return imageHeader.ImageChecksum(); }
    public uint SectorSize() { return imageHeader.SectorSize(); }
    public uint BodyOffset() { return imageHeader.BodyOffset(); }
    public uint BodyLength() { return imageHeader.BodyLength(); }
    public uint BodyCrc() { return imageHeader.BodyCrc(); }
    public uint MapOffset() { return imageHeader.MapOffset(); }
    public uint MapLength() { return imageHeader.MapLength(); }
    public uint MapCrc() { return imageHeader.MapCrc(); }
    public uint ParameterOffset() { return imageHeader.ParameterOffset(); }
    public uint ParameterLength() { return imageHeader.ParameterLength(); }
    public uint BackupOffset() { return imageHeader.BackupOffset(); }
    public bool ImageSignatureValid() { return imageSignatureValid; }
    private void SetImageSignatureValid(bool value) { imageSignatureValid = value; }
    public bool FastbootValid() { return fastbootValid; }
    private void SetFastbootValid(bool value) { fastbootValid = value; }
    public bool ParameterMapValid() { return parameterMapValid; }
    private void SetParameterMapValid(bool value) { parameterMapValid = value; }
    public bool MainFirmwareValid() { return mainFirmwareValid; }
    private void SetMainFirmwareValid(bool value) { mainFirmwareValid = value; }
    public bool ParameterPresent() { return parameterPresent; }
    private void SetParameterPresent(bool value) { parameterPresent = value; }
    public bool ParameterSectionValid() { return parameterSectionValid; }
    private void SetParameterSectionValid(bool value) { parameterSectionValid = value; }
    public bool BackupPresent() { return backupPresent; }
    private void SetBackupPresent(bool value) { backupPresent = value; }
    public bool ParameterValid() { return parameterValid; }
    private void SetParameterValid(bool value) { parameterValid = value; }
    public bool ParameterMapMatches() { return parameterMapMatches; }
    private void SetParameterMapMatches(bool value) { parameterMapMatches = value; }
    public bool BackupHeaderValid() { return backupHeaderValid; }
    private void SetBackupHeaderValid(bool value) { backupHeaderValid = value; }
    public bool BackupSectionInRange() { return backupSectionInRange; }
    private void SetBackupSectionInRange(bool value) { backupSectionInRange = value; }
    public bool BackupMatches() { return backupMatches; }
    private void SetBackupMatches(bool value) { backupMatches = value; }

    public FirmwareImage(byte[] image) {
      SetData(image);
      // ReadRecordSize returns -1 for a buffer too short to hold the field, which also selects the
      // small header at 0x10; a value of 2 or more selects the header at 0x1000.
      if (ImageHeader.ReadRecordSize(image, ImageHeader.SmallHeaderOffset) < 2) {
        imageHeader = new ImageHeader(image, ImageHeader.SmallHeaderOffset);
      } else {
        imageHeader = new ImageHeader(image, ImageHeader.LargeHeaderOffset);
      }
      // If the header fails its check, every offset stays 0, so any non-empty image then counts as
      // having both a parameter and a backup.
      SetParameterPresent(Data().Length > ParameterOffset());
      SetParameterSectionValid(IsRangeInData(ParameterOffset(), ParameterLength()));
      SetBackupPresent(Data().Length > BackupOffset());
    }

    /// <summary>
    /// Builds one image from separate parts: the header is read from firmware alone, and the
    /// parameter and backup blocks are placed at the offsets that header gives.
    /// </summary>
    public FirmwareImage(byte[] firmware, byte[] parameter, byte[] backup) {
      if (ImageHeader.ReadRecordSize(firmware, ImageHeader.SmallHeaderOffset) < 2) {
        imageHeader = new ImageHeader(firmware, ImageHeader.SmallHeaderOffset);
      } else {
        imageHeader = new ImageHeader(firmware, ImageHeader.LargeHeaderOffset);
      }
      SetParameterPresent(parameter != null);
      SetParameterSectionValid(false);
      SetBackupPresent(backup != null);
      // The result is as long as the farthest end among the parts: firmware of 0x20000 bytes plus
      // a 0x1000-byte parameter at 0x30000 gives a size of 0x31000.
      long size = firmware.Length;
      if (parameter != null) {
        // long arithmetic keeps a large uint offset from wrapping before the size comparison.
        long parameterEnd = (long)ParameterOffset() + parameter.Length;
        if (parameterEnd > MaxImageSize) {
          throw new Exception("Invalid data size");
        }
        size = Math.Max(size, parameterEnd);
      }
      if (backup != null) {
        long backupEnd = (long)BackupOffset() + backup.Length;
        if (backupEnd > MaxImageSize) {
          throw new Exception("Invalid data size");
        }
        size = Math.Max(size, backupEnd);
      }
      SetData(new byte[size]);
      // Gaps between the parts stay 0xff; firmware is copied first, so a parameter or backup
      // overlapping it overwrites those bytes.
      for (int i = 0; i < Data().Length; i++) {
        Data()[i] = 0xff;
      }
      Buffer.BlockCopy(firmware, 0, Data(), 0, firmware.Length);
      if (parameter != null) {
        Buffer.BlockCopy(parameter, 0, Data(), (int)ParameterOffset(), parameter.Length);
      }
      if (backup != null) {
        Buffer.BlockCopy(backup, 0, Data(), (int)BackupOffset(), backup.Length);
      }
    }

    /// <summary>
    /// An image shorter than the signature returns false instead of throwing.
    /// </summary>
    public bool HasSignature() {
      if (Data().Length < SignatureBytes.Length) {
        return false;
      }
      byte[] signature = new byte[SignatureBytes.Length];
      Buffer.BlockCopy(Data(), 0, signature, 0, signature.Length);
      return signature.SequenceEqual(SignatureBytes);
    }

    /// <summary>
    /// Reads a SampleRecord at offset whose Offset field gives the length of data following the
    /// structure, and compares its Timestamp field with a checksum running from four bytes into the
    /// record to the end of that data. If the structure marshals to 16 bytes and Offset is 32 at
    /// offset 0x10, bytes 0x14 to 0x3F are summed.
    /// </summary>
    static public bool VerifyRecordCrc(byte[] buffer, int offset) {
      try {
        SampleRecord record;
        BufferHelper.ReadStruct(buffer, offset, out record);
        // A record whose trailing data would run past the buffer is rejected; this and any
        // exception from reading end in false.
        if (offset + Marshal.SizeOf(typeof(SampleRecord)) + record.Offset > buffer.Length) {
          throw new Exception("Invalid data size");
        }
        uint expected = record.Timestamp;

        return Checksum.Compute(0, buffer, offset + 4, Marshal.SizeOf(typeof(SampleRecord)) - 4 + record.Offset) == expected;
      } catch (Exception) {
        return false;
      }
    }

    public bool ValidateImage() {
      // All three checks run, with no early exit, so every flag is written even after an earlier
      // failure.
      bool Valid = true;

      if (!ValidateImageHeader()) {
        Valid = false;
      }
      if (!ValidateParameter()) {
        Valid = false;
      }
      if (!ValidateBackup()) {
        Valid = false;
      }
      return Valid;
    }

    protected bool IsImageRecordValid() {
      // The record checked here sits at SectorSize, a fixed 0x100, not at the header's offset; its
      // result becomes FastbootValid.
      return VerifyRecordCrc(Data(), (int)SectorSize());
    }

    private bool IsRangeInData(uint offset, uint length) {
      // Adds as ulong so a huge offset cannot wrap: 0xFFFFFFF0 plus 0x20 gives 0x100000010 and
      // fails, where uint addition would give 0x10 and pass.
      return (ulong)offset + length <= (ulong)Data().Length;
    }

    protected bool IsBodyCrcValid() {
      // The && skips the checksum when the range lies outside the data; this body check's result
      // becomes ParameterMapValid.
      return IsRangeInData(BodyOffset(), BodyLength()) &&
        Checksum.Compute(0, Data(), (int)BodyOffset(), (int)BodyLength()) == imageHeader.BodyCrc();
    }

    protected bool IsMapCrcValid() {
      // This map check's result becomes MainFirmwareValid.
      return IsRangeInData(MapOffset(), MapLength()) &&
        Checksum.Compute(0, Data(), (int)MapOffset(), (int)MapLength()) == imageHeader.MapCrc();
    }

    protected bool IsParameterRecordValid() {
      return VerifyRecordCrc(Data(), (int)ParameterOffset());
    }

    protected bool IsParameterVersionMatch() {
      // Compares the checksum recorded in the image header with the Reading field of the record at
      // the parameter offset; a failed read counts as a mismatch.
      uint checksum = ImageChecksum();
      try {
        SampleRecord header;
        BufferHelper.ReadStruct(Data(), (int)ParameterOffset(), out header);
        return checksum == header.Reading;
      } catch {
        return false;
      }
    }

    protected bool IsBackupRecordValid() {
      return VerifyRecordCrc(Data(), (int)BackupOffset());
    }

    protected bool IsBackupMatchingParameter() {
      try {
        SampleRecord header;
        BufferHelper.ReadStruct(Data(), (int)ParameterOffset(), out header);
        // Covers the whole parameter record, structure plus trailing data, compared byte for byte
        // at both offsets; an index past the end throws and yields false.
        int length = Marshal.SizeOf(typeof(SampleRecord)) + header.Offset;
        for (int i = 0; i < length; i++) {
          if (Data()[BackupOffset() + i] != Data()[ParameterOffset() + i]) {
            return false;
          }
        }
        return true;
      } catch {
        return false;
      }
    }

    public bool ValidateImageHeader() {
      // With no data or an invalid header, the flags keep their earlier values, false on a new
      // object.
      if ((Data() == null) || !imageHeader.IsValid()) {
        return false;
      }
      SetImageSignatureValid(HasSignature());
      SetFastbootValid(IsImageRecordValid());
      SetParameterMapValid(IsBodyCrcValid());
      SetMainFirmwareValid(IsMapCrcValid());

      return ImageSignatureValid() && FastbootValid() && ParameterMapValid() && MainFirmwareValid();
    }

    public bool ValidateParameter() {
      if ((Data() == null) || !imageHeader.IsValid()) {
        return false;
      }
      // Each flag requires the ones before it, so a missing parameter leaves both false.
      SetParameterValid(ParameterPresent() && IsParameterRecordValid());
      SetParameterMapMatches(ParameterPresent() && ParameterValid() && IsParameterVersionMatch());

      return ParameterPresent() && ParameterValid() && ParameterMapMatches();
    }

    public bool ValidateBackup() {
      if ((Data() == null) || !imageHeader.IsValid()) {
        return false;
      }

      SetBackupSectionInRange(BackupPresent() && IsBackupRecordValid());
      // ParameterOk reads the flags written by ValidateParameter; if that has not run,
      // BackupMatches stays false.
      SetBackupMatches(BackupPresent() && BackupSectionInRange() && ParameterOk() && IsBackupMatchingParameter());

      return BackupPresent() && BackupSectionInRange() && BackupMatches();
    }

    private bool FirmwareOk() {
      return ImageSignatureValid() && FastbootValid() && ParameterMapValid() && MainFirmwareValid();
    }

    private bool ParameterOk() {
      return ParameterPresent() && ParameterValid() && ParameterMapMatches();
    }

    private bool BackupOk() {
      return BackupPresent() && BackupSectionInRange() && BackupMatches();
    }

    /// <summary>
    /// Reads only the stored flags; called before validation, it lists all four firmware checks as
    /// invalid.
    /// </summary>
    public string DescribeStatus() {
      StringBuilder SB = new StringBuilder();

      if (FirmwareOk()) {
        SB.AppendLine("Firmware OK.");
      } else {
        SB.AppendLine("Firmware:");
        if (!ImageSignatureValid()) {
          SB.AppendLine("\tInvalid image signature.");
        }
        if (!FastbootValid()) {
          SB.AppendLine("\tInvalid fastboot.");
        }
        if (!ParameterMapValid()) {
          SB.AppendLine("\tInvalid parameter map.");
        }
        if (!MainFirmwareValid()) {
          SB.AppendLine("\tInvalid main firmware.");
        }
      }

      if (ParameterPresent()) {
        if (ParameterOk()) {
          SB.AppendLine("Parameter OK.");
        } else {
          SB.AppendLine("Parameter:");
          if (!ParameterValid()) {
            SB.AppendLine("\tInvalid parameter.");
          }
          if (!ParameterMapMatches()) {
            SB.AppendLine("\tParameter map mismatch.");
          }
        }
      } else {
        SB.AppendLine("Parameter not exist.");
      }

      if (BackupPresent()) {
        if (BackupOk()) {
          SB.AppendLine("Parameter backup OK.");
        } else {
          SB.AppendLine("Parameter backup:");
          if (!BackupSectionInRange()) {
            SB.AppendLine("\tInvalid parameter backup section.");
          }
          if (!BackupMatches()) {
            SB.AppendLine("\tParameter backup mismatch.");
          }
        }
      } else {
        SB.AppendLine("Parameter backup not exist.");
      }

      return SB.ToString();
    }

    /// <summary>
    /// One line per part, and nothing at all for a missing parameter or backup, unlike
    /// DescribeStatus.
    /// </summary>
    public string Summarize() {
      StringBuilder SB = new StringBuilder();

      if (FirmwareOk()) {
        SB.AppendLine("Firmware OK.");
      } else {
        SB.AppendLine("Invalid firmware.");
      }
      if (ParameterPresent()) {
        if (ParameterOk()) {
          SB.AppendLine("Parameter OK.");
        } else {
          SB.AppendLine("Invalid parameter.");
        }
      }
      if (BackupPresent()) {
        if (BackupOk()) {
          SB.AppendLine("Parameter backup OK.");
        } else {
          SB.AppendLine("Invalid parameter backup.");
        }
      }

      return SB.ToString();
    }

    static public FirmwareImage LoadFile(string path) {
      // Surrounding whitespace is trimmed; FileInfo.Length throws if the file does not exist.
      path = path.Trim();
      FileInfo Info = new FileInfo(path);

      if (Info.Length > MaxImageSize) {
        throw new Exception("Not a ZALNOZA8913 binary file.");
      }

      FirmwareImage Bin = new FirmwareImage(File.ReadAllBytes(path));
      // Only the header check decides whether loading fails; parameter and backup results are kept
      // in the flags for the report methods.
      if (Bin.ValidateImageHeader()) {
        Bin.ValidateParameter();
        Bin.ValidateBackup();

        return Bin;
      } else {
        throw new Exception("Invalid binary file.");
      }
    }

    static public void SaveFile(string path, byte[] content) {
      File.WriteAllBytes(path, content);
    }

    static public List<PacketEntry> SplitFile(string path) {
      PacketEntry hv, hc, parameter;
      List<PacketEntry> Res = new List<PacketEntry>();

      // With a parameter block the three parts are returned separately; without one, the first two
      // are joined into a single entry, hv bytes then hc bytes, built with 0 as its second
      // argument.
      if (FlashImageWriter.SplitImage(File.ReadAllBytes(path), out hv, out hc, out parameter)) {
        if (parameter != null) {
          Res.Add(hv);
          Res.Add(hc);
          Res.Add(parameter);
        } else {
          byte[] rawdata = new byte[hv.GetData().Length + hc.GetData().Length];
          Buffer.BlockCopy(hv.GetData(), 0, rawdata, 0, hv.GetData().Length);
          Buffer.BlockCopy(hc.GetData(), 0, rawdata, hv.GetData().Length, hc.GetData().Length);

          PacketEntry merged = new PacketEntry(rawdata, 0U);
          Res.Add(merged);
        }
      } else {
        throw new Exception("Not a ZALNOZA8913 wif file.");
      }

      return Res;
    }
  }
}
