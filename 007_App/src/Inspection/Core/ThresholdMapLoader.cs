/*
 * Loads a pen sync test threshold map from a TripleDES-encrypted file and keeps its minimum and
 * maximum rows in memory for the test runner. LoadFile records a lowercase MD5 hex of the raw file
 * bytes, decrypts the file into mapStream and calls ParseMap. ParseMap checks the header line,
 * then reads named sections, each followed by a fixed number of hex rows. Each section name is
 * dispatched through a table to a small reader that refills one of 32 row lists in place. The
 * public getters return those same list objects, and CreateTest hands this loader to a
 * PenSyncRunner.
 */
using App.Monitor;
using App.ParameterLinks;
using App.Sweep;
using C;
using DeviceAccess;
using Firmware2;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace Inspection.Core
{
	internal class ThresholdMapLoader : TestBase
	{
		/// <summary>
		/// Number of rows in every CD section; ReadCdRows reads this many lines per section.
		/// </summary>
		private const int CdRowCount = 4;

		/// <summary>
		/// Number of rows in every CS section; ReadCsRows reads this many lines per section.
		/// </summary>
		private const int CsRowCount = 6;

		/// <summary>
		/// The 16 Max lists cover every mix of group (BC, PT, PR, HFBC), T/R and CD/CS. Each holds
		/// one parsed hex row per array and stays empty until a matching section is read.
		/// </summary>
		private List<ushort[]> bcTCdMaxRows = new List<ushort[]>();

		private List<ushort[]> ptTCdMaxRows = new List<ushort[]>();

		private List<ushort[]> prTCdMaxRows = new List<ushort[]>();

		private List<ushort[]> hfbcTCdMaxRows = new List<ushort[]>();

		private List<ushort[]> bcRCdMaxRows = new List<ushort[]>();

		private List<ushort[]> ptRCdMaxRows = new List<ushort[]>();

		private List<ushort[]> prRCdMaxRows = new List<ushort[]>();

		private List<ushort[]> hfbcRCdMaxRows = new List<ushort[]>();

		private List<ushort[]> bcTCsMaxRows = new List<ushort[]>();

		private List<ushort[]> ptTCsMaxRows = new List<ushort[]>();

		private List<ushort[]> prTCsMaxRows = new List<ushort[]>();

		private List<ushort[]> hfbcTCsMaxRows = new List<ushort[]>();

		private List<ushort[]> bcRCsMaxRows = new List<ushort[]>();

		private List<ushort[]> ptRCsMaxRows = new List<ushort[]>();

		private List<ushort[]> prRCsMaxRows = new List<ushort[]>();

		private List<ushort[]> hfbcRCsMaxRows = new List<ushort[]>();

		/// <summary>
		/// The 16 Min lists mirror the Max lists and are filled from the sections whose names end
		/// in /Min.
		/// </summary>
		private List<ushort[]> bcTCdMinRows = new List<ushort[]>();

		private List<ushort[]> ptTCdMinRows = new List<ushort[]>();

		private List<ushort[]> prTCdMinRows = new List<ushort[]>();

		private List<ushort[]> hfbcTCdMinRows = new List<ushort[]>();

		private List<ushort[]> bcRCdMinRows = new List<ushort[]>();

		private List<ushort[]> ptRCdMinRows = new List<ushort[]>();

		private List<ushort[]> prRCdMinRows = new List<ushort[]>();

		private List<ushort[]> hfbcRCdMinRows = new List<ushort[]>();

		private List<ushort[]> bcTCsMinRows = new List<ushort[]>();

		private List<ushort[]> ptTCsMinRows = new List<ushort[]>();

		private List<ushort[]> prTCsMinRows = new List<ushort[]>();

		private List<ushort[]> hfbcTCsMinRows = new List<ushort[]>();

		private List<ushort[]> bcRCsMinRows = new List<ushort[]>();

		private List<ushort[]> ptRCsMinRows = new List<ushort[]>();

		private List<ushort[]> prRCsMinRows = new List<ushort[]>();

		private List<ushort[]> hfbcRCsMinRows = new List<ushort[]>();

		/// <summary>
		/// Lowercase hex MD5 of the raw encrypted file, as 32 characters. It stays null until a
		/// .csvs file has been opened.
		/// </summary>
		private string fileHash;

		/// <summary>
		/// Holds the decrypted text for ParseMap to read; LoadFile must set it before calling
		/// ParseMap.
		/// </summary>
		private MemoryStream mapStream;

		/// <summary>
		/// Reader over mapStream, shared by ParseMap and the row readers so each section picks up
		/// reading where the previous line left off.
		/// </summary>
		private StreamReader mapReader;

		
		/// <summary>
		/// Returns the live list rather than a copy, so a later load that clears and refills it is
		/// seen by anyone holding the reference.
		/// </summary>
		public List<ushort[]> BcTCdMaxRows()
		{
			return bcTCdMaxRows;
		}

		
		private void SetBcTCdMaxRows(List<ushort[]> rows)
		{
			bcTCdMaxRows = rows;
		}

		
		public List<ushort[]> PtTCdMaxRows()
		{
			return ptTCdMaxRows;
		}

		
		private void SetPtTCdMaxRows(List<ushort[]> rows)
		{
			ptTCdMaxRows = rows;
		}

		
		public List<ushort[]> PrTCdMaxRows()
		{
			return prTCdMaxRows;
		}

		
		private void SetPrTCdMaxRows(List<ushort[]> rows)
		{
			prTCdMaxRows = rows;
		}

		
		public List<ushort[]> HfbcTCdMaxRows()
		{
			return hfbcTCdMaxRows;
		}

		
		private void SetHfbcTCdMaxRows(List<ushort[]> rows)
		{
			hfbcTCdMaxRows = rows;
		}

		
		public List<ushort[]> BcRCdMaxRows()
		{
			return bcRCdMaxRows;
		}

		
		private void SetBcRCdMaxRows(List<ushort[]> rows)
		{
			bcRCdMaxRows = rows;
		}

		
		public List<ushort[]> PtRCdMaxRows()
		{
			return ptRCdMaxRows;
		}

		
		private void SetPtRCdMaxRows(List<ushort[]> rows)
		{
			ptRCdMaxRows = rows;
		}

		
		public List<ushort[]> PrRCdMaxRows()
		{
			return prRCdMaxRows;
		}

		
		private void SetPrRCdMaxRows(List<ushort[]> rows)
		{
			prRCdMaxRows = rows;
		}

		
		public List<ushort[]> HfbcRCdMaxRows()
		{
			return hfbcRCdMaxRows;
		}

		
		private void SetHfbcRCdMaxRows(List<ushort[]> rows)
		{
			hfbcRCdMaxRows = rows;
		}

		
		public List<ushort[]> BcTCsMaxRows()
		{
			return bcTCsMaxRows;
		}

		
		private void SetBcTCsMaxRows(List<ushort[]> rows)
		{
			bcTCsMaxRows = rows;
		}

		
		public List<ushort[]> PtTCsMaxRows()
		{
			return ptTCsMaxRows;
		}

		
		private void SetPtTCsMaxRows(List<ushort[]> rows)
		{
			ptTCsMaxRows = rows;
		}

		
		public List<ushort[]> PrTCsMaxRows()
		{
			return prTCsMaxRows;
		}

		
		private void SetPrTCsMaxRows(List<ushort[]> rows)
		{
			prTCsMaxRows = rows;
		}

		
		public List<ushort[]> HfbcTCsMaxRows()
		{
			return hfbcTCsMaxRows;
		}

		
		private void SetHfbcTCsMaxRows(List<ushort[]> rows)
		{
			hfbcTCsMaxRows = rows;
		}

		
		public List<ushort[]> BcRCsMaxRows()
		{
			return bcRCsMaxRows;
		}

		
		private void SetBcRCsMaxRows(List<ushort[]> rows)
		{
			bcRCsMaxRows = rows;
		}

		
		public List<ushort[]> PtRCsMaxRows()
		{
			return ptRCsMaxRows;
		}

		
		private void SetPtRCsMaxRows(List<ushort[]> rows)
		{
			ptRCsMaxRows = rows;
		}

		
		public List<ushort[]> PrRCsMaxRows()
		{
			return prRCsMaxRows;
		}

		
		private void SetPrRCsMaxRows(List<ushort[]> rows)
		{
			prRCsMaxRows = rows;
		}

		
		public List<ushort[]> HfbcRCsMaxRows()
		{
			return hfbcRCsMaxRows;
		}

		
		private void SetHfbcRCsMaxRows(List<ushort[]> rows)
		{
			hfbcRCsMaxRows = rows;
		}

		
		public List<ushort[]> BcTCdMinRows()
		{
			return bcTCdMinRows;
		}

		
		private void SetBcTCdMinRows(List<ushort[]> rows)
		{
			bcTCdMinRows = rows;
		}

		
		public List<ushort[]> PtTCdMinRows()
		{
			return ptTCdMinRows;
		}

		
		private void SetPtTCdMinRows(List<ushort[]> rows)
		{
			ptTCdMinRows = rows;
		}

		
		public List<ushort[]> PrTCdMinRows()
		{
			return prTCdMinRows;
		}

		
		private void SetPrTCdMinRows(List<ushort[]> rows)
		{
			prTCdMinRows = rows;
		}

		
		public List<ushort[]> HfbcTCdMinRows()
		{
			return hfbcTCdMinRows;
		}

		
		private void SetHfbcTCdMinRows(List<ushort[]> rows)
		{
			hfbcTCdMinRows = rows;
		}

		
		public List<ushort[]> BcRCdMinRows()
		{
			return bcRCdMinRows;
		}

		
		private void SetBcRCdMinRows(List<ushort[]> rows)
		{
			bcRCdMinRows = rows;
		}

		
		public List<ushort[]> PtRCdMinRows()
		{
			return ptRCdMinRows;
		}

		
		private void SetPtRCdMinRows(List<ushort[]> rows)
		{
			ptRCdMinRows = rows;
		}

		
		public List<ushort[]> PrRCdMinRows()
		{
			return prRCdMinRows;
		}

		
		private void SetPrRCdMinRows(List<ushort[]> rows)
		{
			prRCdMinRows = rows;
		}

		
		public List<ushort[]> HfbcRCdMinRows()
		{
			return hfbcRCdMinRows;
		}

		
		private void SetHfbcRCdMinRows(List<ushort[]> rows)
		{
			hfbcRCdMinRows = rows;
		}

		
		public List<ushort[]> BcTCsMinRows()
		{
			return bcTCsMinRows;
		}

		
		private void SetBcTCsMinRows(List<ushort[]> rows)
		{
			bcTCsMinRows = rows;
		}

		
		public List<ushort[]> PtTCsMinRows()
		{
			return ptTCsMinRows;
		}

		
		private void SetPtTCsMinRows(List<ushort[]> rows)
		{
			ptTCsMinRows = rows;
		}

		
		public List<ushort[]> PrTCsMinRows()
		{
			return prTCsMinRows;
		}

		
		private void SetPrTCsMinRows(List<ushort[]> rows)
		{
			prTCsMinRows = rows;
		}

		
		public List<ushort[]> HfbcTCsMinRows()
		{
			return hfbcTCsMinRows;
		}

		
		private void SetHfbcTCsMinRows(List<ushort[]> rows)
		{
			hfbcTCsMinRows = rows;
		}

		
		public List<ushort[]> BcRCsMinRows()
		{
			return bcRCsMinRows;
		}

		
		private void SetBcRCsMinRows(List<ushort[]> rows)
		{
			bcRCsMinRows = rows;
		}

		
		public List<ushort[]> PtRCsMinRows()
		{
			return ptRCsMinRows;
		}

		
		private void SetPtRCsMinRows(List<ushort[]> rows)
		{
			ptRCsMinRows = rows;
		}

		
		public List<ushort[]> PrRCsMinRows()
		{
			return prRCsMinRows;
		}

		
		private void SetPrRCsMinRows(List<ushort[]> rows)
		{
			prRCsMinRows = rows;
		}

		
		public List<ushort[]> HfbcRCsMinRows()
		{
			return hfbcRCsMinRows;
		}

		
		private void SetHfbcRCsMinRows(List<ushort[]> rows)
		{
			hfbcRCsMinRows = rows;
		}

		
		public string FileHash()
		{
			return fileHash;
		}

		
		private void SetFileHash(string name)
		{
			fileHash = name;
		}

		
		/// <summary>
		/// The base call passes the name, true, the enabled flag and BusStatus.jfz, and this
		/// constructor leaves every row list empty.
		/// </summary>
		public ThresholdMapLoader(string name = "SyncTest", bool enabled = false)
			: base(name, true, enabled, BusStatus.jfz)
		{
		}

		/// <summary>
		/// Each row list gets a new List, but the ushort[] rows inside are the same arrays, so
		/// changing a row's values shows in both loaders. Reloading one loader does not affect the
		/// other, because it clears and refills only its own lists.
		/// </summary>
		public ThresholdMapLoader(ThresholdMapLoader other)
			: base(other)
		{
			bcTCdMaxRows = new List<ushort[]>(other.bcTCdMaxRows);
			ptTCdMaxRows = new List<ushort[]>(other.ptTCdMaxRows);
			prTCdMaxRows = new List<ushort[]>(other.prTCdMaxRows);
			hfbcTCdMaxRows = new List<ushort[]>(other.hfbcTCdMaxRows);
			bcRCdMaxRows = new List<ushort[]>(other.bcRCdMaxRows);
			ptRCdMaxRows = new List<ushort[]>(other.ptRCdMaxRows);
			prRCdMaxRows = new List<ushort[]>(other.prRCdMaxRows);
			hfbcRCdMaxRows = new List<ushort[]>(other.hfbcRCdMaxRows);
			bcTCsMaxRows = new List<ushort[]>(other.bcTCsMaxRows);
			ptTCsMaxRows = new List<ushort[]>(other.ptTCsMaxRows);
			prTCsMaxRows = new List<ushort[]>(other.prTCsMaxRows);
			hfbcTCsMaxRows = new List<ushort[]>(other.hfbcTCsMaxRows);
			bcRCsMaxRows = new List<ushort[]>(other.bcRCsMaxRows);
			ptRCsMaxRows = new List<ushort[]>(other.ptRCsMaxRows);
			prRCsMaxRows = new List<ushort[]>(other.prRCsMaxRows);
			hfbcRCsMaxRows = new List<ushort[]>(other.hfbcRCsMaxRows);
			bcTCdMinRows = new List<ushort[]>(other.bcTCdMinRows);
			ptTCdMinRows = new List<ushort[]>(other.ptTCdMinRows);
			prTCdMinRows = new List<ushort[]>(other.prTCdMinRows);
			hfbcTCdMinRows = new List<ushort[]>(other.hfbcTCdMinRows);
			bcRCdMinRows = new List<ushort[]>(other.bcRCdMinRows);
			ptRCdMinRows = new List<ushort[]>(other.ptRCdMinRows);
			prRCdMinRows = new List<ushort[]>(other.prRCdMinRows);
			hfbcRCdMinRows = new List<ushort[]>(other.hfbcRCdMinRows);
			bcTCsMinRows = new List<ushort[]>(other.bcTCsMinRows);
			ptTCsMinRows = new List<ushort[]>(other.ptTCsMinRows);
			prTCsMinRows = new List<ushort[]>(other.prTCsMinRows);
			hfbcTCsMinRows = new List<ushort[]>(other.hfbcTCsMinRows);
			bcRCsMinRows = new List<ushort[]>(other.bcRCsMinRows);
			ptRCsMinRows = new List<ushort[]>(other.ptRCsMinRows);
			prRCsMinRows = new List<ushort[]>(other.prRCsMinRows);
			hfbcRCsMinRows = new List<ushort[]>(other.hfbcRCsMinRows);
			// Strings are immutable, so sharing the hash reference is enough.
			fileHash = other.fileHash;
		}

		/// <summary>
		/// Returns true on success, but also for any path that ends in neither extension handled
		/// here; in that case nothing is loaded and no hash is set.
		/// </summary>
		public bool LoadFile(string path, bool allowPlain = false)
		{
			allowPlain = false;
			if (path.EndsWith(".csv", System.StringComparison.OrdinalIgnoreCase) && allowPlain)
			{
				using (FileStream stream = File.OpenRead(path))
				{
					using (System.IO.StreamReader streamReader = new System.IO.StreamReader(stream))
					{
						string plainText = streamReader.ReadToEnd();
						byte[] plainBytes = System.Text.Encoding.ASCII.GetBytes(plainText);
						mapStream = new MemoryStream(plainBytes);
					}
					if (!ParseMap())
					{
						return false;
					}
				}
			}
			else
			{
				// Paths without the .csvs suffix (compared ignoring case) return true at once and
				// leave the current rows as they are.
				if (!path.EndsWith(".csvs", System.StringComparison.OrdinalIgnoreCase))
				{
					return true;
				}
				// Key and IV come from CipherSettings; the decryptor created later uses these same
				// values.
				TripleDESCryptoServiceProvider tripleDESCryptoServiceProvider = new TripleDESCryptoServiceProvider();
				tripleDESCryptoServiceProvider.Key = CipherSettings.Key;
				tripleDESCryptoServiceProvider.IV = CipherSettings.IV;
				try
				{
					using (FileStream fileStream = File.OpenRead(path))
					{
						if (fileStream != null)
						{
							// Both seeks keep the stream at the start, first so the hash covers
							// the whole file and then in case it is read again. The file is still
							// reopened below for decryption.
							fileStream.Seek(0L, SeekOrigin.Begin);
							byte[] hash = MD5.Create().ComputeHash(fileStream);
							fileStream.Seek(0L, SeekOrigin.Begin);
							StringBuilder hashText = new StringBuilder();
							byte[] hashBytes = hash;
							foreach (byte b in hashBytes)
							{
								// "x2" formats each byte as two lowercase hex digits, so byte 0x0A
								// becomes "0a" and a 16-byte MD5 becomes 32 characters.
								hashText.Append(b.ToString("x2"));
							}
							// The hash is stored before decryption, so it is updated even when the
							// parse below fails.
							fileHash = hashText.ToString();
						}
					}
					using (FileStream encryptedStream = File.OpenRead(path))
					{
						using (TripleDES tripleDES = TripleDES.Create())
						{
							// Reading through the CryptoStream decrypts the file as a stream; a
							// wrong key or bad padding raises an exception that the catch below
							// turns into false.
							using (CryptoStream cryptoStream = new CryptoStream(encryptedStream, tripleDES.CreateDecryptor(tripleDESCryptoServiceProvider.Key, tripleDESCryptoServiceProvider.IV), CryptoStreamMode.Read))
							{
								using (System.IO.StreamReader decryptedReader = new System.IO.StreamReader(cryptoStream))
								{
									string decryptedText = decryptedReader.ReadToEnd();
									// Re-encoding as ASCII turns any non-ASCII character into '?',
									// so ParseMap only ever sees ASCII text.
									byte[] decryptedBytes = Encoding.ASCII.GetBytes(decryptedText);
									mapStream = new MemoryStream(decryptedBytes);
									if (!ParseMap())
									{
										return false;
									}
									// ParseMap has already disposed mapReader and with it this
									// stream on success, so this second dispose does nothing more.
									mapStream.Dispose();
								}
							}
						}
					}
				}
				catch (Exception)
				{
					// Any exception while reading, decrypting or parsing lands here. That includes
					// a missing header and an unknown section name, which throws
					// KeyNotFoundException in ParseMap. Lists that were already refilled before
					// the failure keep their new rows.
					return false;
				}
			}
			return true;
		}

		
		/// <summary>
		/// Expects a header line, then blocks of one section name line followed by its rows. It
		/// stops at the first empty line or at the end of the stream. Each section overwrites only
		/// its own list, so sections missing from the file keep whatever they held before.
		/// </summary>
		private bool ParseMap()
		{
			// Keys must match the whole line exactly, trailing comma included; for example
			// "PT/R/CS/Max," with no trailing spaces selects ReadPtRCsMax. There are 32 entries,
			// one per row list.
			Dictionary<string, System.Action> sectionReaders = new Dictionary<string, Action>
			{
				{
					"BC/T/CD/Max,",
					ReadBcTCdMax
				},
				{
					"PT/T/CD/Max,",
					ReadPtTCdMax
				},
				{
					"PR/T/CD/Max,",
					ReadPrTCdMax
				},
				{
					"HFBC/T/CD/Max,",
					ReadHfbcTCdMax
				},
				{
					"BC/R/CD/Max,",
					ReadBcRCdMax
				},
				{
					"PT/R/CD/Max,",
					ReadPtRCdMax
				},
				{
					"PR/R/CD/Max,",
					ReadPrRCdMax
				},
				{
					"HFBC/R/CD/Max,",
					ReadHfbcRCdMax
				},
				{
					"BC/T/CS/Max,",
					ReadBcTCsMax
				},
				{
					"PT/T/CS/Max,",
					ReadPtTCsMax
				},
				{
					"PR/T/CS/Max,",
					ReadPrTCsMax
				},
				{
					"HFBC/T/CS/Max,",
					ReadHfbcTCsMax
				},
				{
					"BC/R/CS/Max,",
					ReadBcRCsMax
				},
				{
					"PT/R/CS/Max,",
					ReadPtRCsMax
				},
				{
					"PR/R/CS/Max,",
					ReadPrRCsMax
				},
				{
					"HFBC/R/CS/Max,",
					ReadHfbcRCsMax
				},
				{
					"BC/T/CD/Min,",
					ReadBcTCdMin
				},
				{
					"PT/T/CD/Min,",
					ReadPtTCdMin
				},
				{
					"PR/T/CD/Min,",
					ReadPrTCdMin
				},
				{
					"HFBC/T/CD/Min,",
					ReadHfbcTCdMin
				},
				{
					"BC/R/CD/Min,",
					ReadBcRCdMin
				},
				{
					"PT/R/CD/Min,",
					ReadPtRCdMin
				},
				{
					"PR/R/CD/Min,",
					ReadPrRCdMin
				},
				{
					"HFBC/R/CD/Min,",
					ReadHfbcRCdMin
				},
				{
					"BC/T/CS/Min,",
					ReadBcTCsMin
				},
				{
					"PT/T/CS/Min,",
					ReadPtTCsMin
				},
				{
					"PR/T/CS/Min,",
					ReadPrTCsMin
				},
				{
					"HFBC/T/CS/Min,",
					ReadHfbcTCsMin
				},
				{
					"BC/R/CS/Min,",
					ReadBcRCsMin
				},
				{
					"PT/R/CS/Min,",
					ReadPtRCsMin
				},
				{
					"PR/R/CS/Min,",
					ReadPrRCsMin
				},
				{
					"HFBC/R/CS/Min,",
					ReadHfbcRCsMin
				}
			};
			mapReader = new StreamReader(mapStream);
			// On an empty stream ReadLine returns null, and the StartsWith call below then throws,
			// which LoadFile catches.
			string header = mapReader.ReadLine();
			if (!header.StartsWith("# Pen Sync Test Threshold Map"))
			{
				return false;
			}
			// A header that mentions "version" is rejected unless it also contains "CI40"; a
			// header with no "version" text passes this check.
			if (!header.Contains("CI40") && header.Contains("version"))
			{
				return false;
			}
			while (!mapReader.EndOfStream)
			{
				string sectionName = mapReader.ReadLine();
				// An empty line ends parsing early and still counts as success.
				if (sectionName == "")
				{
					break;
				}
				// The section reader consumes its own rows from mapReader, so the next ReadLine
				// here lands on the next section name. A name not in the table throws instead of
				// being skipped.
				sectionReaders[sectionName]();
			}
			// Disposing the reader also closes mapStream, which it wraps.
			mapReader.Dispose();
			return true;
		}

		/// <summary>
		/// Clears the list in place and adds four rows, so the list object and any references to it
		/// stay the same. If the section repeats, the later block replaces the earlier one.
		/// </summary>
		private void ReadCdRows(List<ushort[]> rows)
		{
			rows.Clear();
			for (int i = 0; i < 4; i++)
			{
				rows.Add(RowParser.ParseHexRow(mapReader.ReadLine()));
			}
		}

		/// <summary>
		/// Same as ReadCdRows but reads six rows, the size of a CS section.
		/// </summary>
		private void ReadCsRows(List<ushort[]> rows)
		{
			rows.Clear();
			for (int i = 0; i < 6; i++)
			{
				rows.Add(RowParser.ParseHexRow(mapReader.ReadLine()));
			}
		}

		/// <summary>
		/// The runner gets this loader itself, so it sees any rows that are loaded later.
		/// </summary>
		public override IMapView CreateTest()
		{
			return new PenSyncRunner(this);
		}

		public override void ReadXml(XmlNode node)
		{
		}

		public override void WriteXml(XmlElement element)
		{
		}

		
		/// <summary>
		/// Each section reader below passes one list to ReadCdRows or ReadCsRows, matching CD or CS
		/// in its section name.
		/// </summary>
		private void ReadBcTCdMax()
		{
			ReadCdRows(BcTCdMaxRows());
		}

		
		private void ReadPtTCdMax()
		{
			ReadCdRows(PtTCdMaxRows());
		}

		
		private void ReadPrTCdMax()
		{
			ReadCdRows(PrTCdMaxRows());
		}

		
		private void ReadHfbcTCdMax()
		{
			ReadCdRows(HfbcTCdMaxRows());
		}

		
		private void ReadBcRCdMax()
		{
			ReadCdRows(BcRCdMaxRows());
		}

		
		private void ReadPtRCdMax()
		{
			ReadCdRows(PtRCdMaxRows());
		}

		
		private void ReadPrRCdMax()
		{
			ReadCdRows(PrRCdMaxRows());
		}

		
		private void ReadHfbcRCdMax()
		{
			ReadCdRows(HfbcRCdMaxRows());
		}

		
		/// <summary>
		/// CS readers pass six rows through ReadCsRows, in contrast to the four-row CD readers
		/// above.
		/// </summary>
		private void ReadBcTCsMax()
		{
			ReadCsRows(BcTCsMaxRows());
		}

		
		private void ReadPtTCsMax()
		{
			ReadCsRows(PtTCsMaxRows());
		}

		
		private void ReadPrTCsMax()
		{
			ReadCsRows(PrTCsMaxRows());
		}

		
		private void ReadHfbcTCsMax()
		{
			ReadCsRows(HfbcTCsMaxRows());
		}

		
		private void ReadBcRCsMax()
		{
			ReadCsRows(BcRCsMaxRows());
		}

		
		private void ReadPtRCsMax()
		{
			ReadCsRows(PtRCsMaxRows());
		}

		
		private void ReadPrRCsMax()
		{
			ReadCsRows(PrRCsMaxRows());
		}

		
		private void ReadHfbcRCsMax()
		{
			ReadCsRows(HfbcRCsMaxRows());
		}

		
		/// <summary>
		/// The Min readers follow the same CD/CS split as the Max readers and fill the Min lists.
		/// </summary>
		private void ReadBcTCdMin()
		{
			ReadCdRows(BcTCdMinRows());
		}

		
		private void ReadPtTCdMin()
		{
			ReadCdRows(PtTCdMinRows());
		}

		
		private void ReadPrTCdMin()
		{
			ReadCdRows(PrTCdMinRows());
		}

		
		private void ReadHfbcTCdMin()
		{
			ReadCdRows(HfbcTCdMinRows());
		}

		
		private void ReadBcRCdMin()
		{
			ReadCdRows(BcRCdMinRows());
		}

		
		private void ReadPtRCdMin()
		{
			ReadCdRows(PtRCdMinRows());
		}

		
		private void ReadPrRCdMin()
		{
			ReadCdRows(PrRCdMinRows());
		}

		
		private void ReadHfbcRCdMin()
		{
			ReadCdRows(HfbcRCdMinRows());
		}

		
		private void ReadBcTCsMin()
		{
			ReadCsRows(BcTCsMinRows());
		}

		
		private void ReadPtTCsMin()
		{
			ReadCsRows(PtTCsMinRows());
		}

		
		private void ReadPrTCsMin()
		{
			ReadCsRows(PrTCsMinRows());
		}

		
		private void ReadHfbcTCsMin()
		{
			ReadCsRows(HfbcTCsMinRows());
		}

		
		private void ReadBcRCsMin()
		{
			ReadCsRows(BcRCsMinRows());
		}

		
		private void ReadPtRCsMin()
		{
			ReadCsRows(PtRCsMinRows());
		}

		
		private void ReadPrRCsMin()
		{
			ReadCsRows(PrRCsMinRows());
		}

		
		private void ReadHfbcRCsMin()
		{
			// Last entry of the section table, the HFBC/R/CS/Min section.
			ReadCsRows(HfbcRCsMinRows());
		}
	}
}
