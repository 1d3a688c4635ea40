/*
 * Loads pen sync threshold tables from an encrypted text file and holds them for the scan job this
 * check creates. LoadThresholdFile hashes the raw file and decrypts it with Triple DES into a
 * memory stream. ParseThresholdMap then checks a header line and sends each section name through a
 * table to a reader that refills one of 32 row lists with 8 or 10 parsed rows. The lists are
 * shared live with callers through the getters and with SyncScanTest through CreatePenSyncRunner.
 * thresholdStream and thresholdReader carry parse state between these methods, so two loads on one
 * instance must not run at the same time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using App.FlashImage;
using Capture;
using ChannelProfiles;
using CheckFramework;
using Hardware.Layouts;

namespace Device.Extended
{
	internal class PenSyncTest : CheckBase
	{
		/// <summary>
		/// The 32 lists cover every combination of four prefixes (bc, pt, pr, hfbc), target or
		/// reference, CD or CS, and Max or Min. Loading clears and refills each list in place
		/// rather than swapping in a new one, so a list handed out by a getter stays current.
		/// </summary>
		private List<ushort[]> bcTargetCdMax = new List<ushort[]>();

		private List<ushort[]> ptTargetCdMax = new List<ushort[]>();

		private List<ushort[]> prTargetCdMax = new List<ushort[]>();

		private List<ushort[]> hfbcTargetCdMax = new List<ushort[]>();

		private List<ushort[]> bcReferenceCdMax = new List<ushort[]>();

		private List<ushort[]> ptReferenceCdMax = new List<ushort[]>();

		private List<ushort[]> prReferenceCdMax = new List<ushort[]>();

		private List<ushort[]> hfbcReferenceCdMax = new List<ushort[]>();

		private List<ushort[]> bcTargetCdMin = new List<ushort[]>();

		private List<ushort[]> ptTargetCdMin = new List<ushort[]>();

		private List<ushort[]> prTargetCdMin = new List<ushort[]>();

		private List<ushort[]> hfbcTargetCdMin = new List<ushort[]>();

		private List<ushort[]> bcReferenceCdMin = new List<ushort[]>();

		private List<ushort[]> ptReferenceCdMin = new List<ushort[]>();

		private List<ushort[]> prReferenceCdMin = new List<ushort[]>();

		private List<ushort[]> hfbcReferenceCdMin = new List<ushort[]>();

		private List<ushort[]> bcTargetCsMax = new List<ushort[]>();

		private List<ushort[]> ptTargetCsMax = new List<ushort[]>();

		private List<ushort[]> prTargetCsMax = new List<ushort[]>();

		private List<ushort[]> hfbcTargetCsMax = new List<ushort[]>();

		private List<ushort[]> bcReferenceCsMax = new List<ushort[]>();

		private List<ushort[]> ptReferenceCsMax = new List<ushort[]>();

		private List<ushort[]> prReferenceCsMax = new List<ushort[]>();

		private List<ushort[]> hfbcReferenceCsMax = new List<ushort[]>();

		private List<ushort[]> bcTargetCsMin = new List<ushort[]>();

		private List<ushort[]> ptTargetCsMin = new List<ushort[]>();

		private List<ushort[]> prTargetCsMin = new List<ushort[]>();

		private List<ushort[]> hfbcTargetCsMin = new List<ushort[]>();

		private List<ushort[]> bcReferenceCsMin = new List<ushort[]>();

		private List<ushort[]> ptReferenceCsMin = new List<ushort[]>();

		private List<ushort[]> prReferenceCsMin = new List<ushort[]>();

		private List<ushort[]> hfbcReferenceCsMin = new List<ushort[]>();

		/// <summary>
		/// Lowercase hex MD5 of the encrypted file as stored, 32 characters long. It is set before
		/// decryption, so it changes even when the later parse fails.
		/// </summary>
		private string fileHash;

		/// <summary>
		/// Holds the decrypted text as ASCII bytes. It must be assigned before ParseThresholdMap
		/// runs, because that method wraps it in thresholdReader, which the row readers also read
		/// from.
		/// </summary>
		private MemoryStream thresholdStream;

		private StreamReader thresholdReader;

		/// <summary>
		/// Rows read for each CD section, while CsRowCount (10) is the count for each CS section. A
		/// section with fewer data lines would have the following section name read as one of its
		/// rows.
		/// </summary>
		private const int CdRowCount = 8;

		private const int CsRowCount = 10;

		/// <summary>
		/// Returns the BC target CD max list itself, not a copy, and this is the list
		/// ReadBcTargetCdMax fills. Every other Get method here likewise returns its own live list.
		/// </summary>
		public List<ushort[]> GetDefinition()
		{
			return bcTargetCdMax;
		}

		private void SetBcTargetCdMax(List<ushort[]> value)
		{
			bcTargetCdMax = value;
		}

		public List<ushort[]> GetPtTargetCdMax()
		{
			return ptTargetCdMax;
		}

		private void SetPtTargetCdMax(List<ushort[]> value)
		{
			ptTargetCdMax = value;
		}

		public List<ushort[]> GetPrTargetCdMax()
		{
			return prTargetCdMax;
		}

		private void SetPrTargetCdMax(List<ushort[]> value)
		{
			prTargetCdMax = value;
		}

		public List<ushort[]> GetHfbcTargetCdMax()
		{
			return hfbcTargetCdMax;
		}

		private void SetHfbcTargetCdMax(List<ushort[]> value)
		{
			hfbcTargetCdMax = value;
		}

		public List<ushort[]> GetBcReferenceCdMax()
		{
			return bcReferenceCdMax;
		}

		private void SetBcReferenceCdMax(List<ushort[]> value)
		{
			bcReferenceCdMax = value;
		}

		public List<ushort[]> GetPtReferenceCdMax()
		{
			return ptReferenceCdMax;
		}

		private void SetPtReferenceCdMax(List<ushort[]> value)
		{
			ptReferenceCdMax = value;
		}

		public List<ushort[]> GetPrReferenceCdMax()
		{
			return prReferenceCdMax;
		}

		private void SetPrReferenceCdMax(List<ushort[]> value)
		{
			prReferenceCdMax = value;
		}

		public List<ushort[]> GetHfbcReferenceCdMax()
		{
			return hfbcReferenceCdMax;
		}

		private void SetHfbcReferenceCdMax(List<ushort[]> value)
		{
			hfbcReferenceCdMax = value;
		}

		public List<ushort[]> GetBcTargetCdMin()
		{
			return bcTargetCdMin;
		}

		private void SetBcTargetCdMin(List<ushort[]> value)
		{
			bcTargetCdMin = value;
		}

		public List<ushort[]> GetPtTargetCdMin()
		{
			return ptTargetCdMin;
		}

		private void SetPtTargetCdMin(List<ushort[]> value)
		{
			ptTargetCdMin = value;
		}

		public List<ushort[]> GetPrTargetCdMin()
		{
			return prTargetCdMin;
		}

		private void SetPrTargetCdMin(List<ushort[]> value)
		{
			prTargetCdMin = value;
		}

		public List<ushort[]> GetHfbcTargetCdMin()
		{
			return hfbcTargetCdMin;
		}

		private void SetHfbcTargetCdMin(List<ushort[]> value)
		{
			hfbcTargetCdMin = value;
		}

		public List<ushort[]> GetBcReferenceCdMin()
		{
			return bcReferenceCdMin;
		}

		private void SetBcReferenceCdMin(List<ushort[]> value)
		{
			bcReferenceCdMin = value;
		}

		public List<ushort[]> GetPtReferenceCdMin()
		{
			return ptReferenceCdMin;
		}

		private void SetPtReferenceCdMin(List<ushort[]> value)
		{
			ptReferenceCdMin = value;
		}

		public List<ushort[]> GetPrReferenceCdMin()
		{
			return prReferenceCdMin;
		}

		private void SetPrReferenceCdMin(List<ushort[]> value)
		{
			prReferenceCdMin = value;
		}

		public List<ushort[]> GetHfbcReferenceCdMin()
		{
			return hfbcReferenceCdMin;
		}

		private void SetHfbcReferenceCdMin(List<ushort[]> value)
		{
			hfbcReferenceCdMin = value;
		}

		public List<ushort[]> GetBcTargetCsMax()
		{
			return bcTargetCsMax;
		}

		private void SetBcTargetCsMax(List<ushort[]> value)
		{
			bcTargetCsMax = value;
		}

		public List<ushort[]> GetPtTargetCsMax()
		{
			return ptTargetCsMax;
		}

		private void SetPtTargetCsMax(List<ushort[]> value)
		{
			ptTargetCsMax = value;
		}

		public List<ushort[]> GetPrTargetCsMax()
		{
			return prTargetCsMax;
		}

		private void SetPrTargetCsMax(List<ushort[]> value)
		{
			prTargetCsMax = value;
		}

		public List<ushort[]> GetHfbcTargetCsMax()
		{
			return hfbcTargetCsMax;
		}

		private void SetHfbcTargetCsMax(List<ushort[]> value)
		{
			hfbcTargetCsMax = value;
		}

		public List<ushort[]> GetBcReferenceCsMax()
		{
			return bcReferenceCsMax;
		}

		private void SetBcReferenceCsMax(List<ushort[]> value)
		{
			bcReferenceCsMax = value;
		}

		public List<ushort[]> GetPtReferenceCsMax()
		{
			return ptReferenceCsMax;
		}

		private void SetPtReferenceCsMax(List<ushort[]> value)
		{
			ptReferenceCsMax = value;
		}

		public List<ushort[]> GetPrReferenceCsMax()
		{
			return prReferenceCsMax;
		}

		private void SetPrReferenceCsMax(List<ushort[]> value)
		{
			prReferenceCsMax = value;
		}

		public List<ushort[]> GetHfbcReferenceCsMax()
		{
			return hfbcReferenceCsMax;
		}

		private void SetHfbcReferenceCsMax(List<ushort[]> value)
		{
			hfbcReferenceCsMax = value;
		}

		public List<ushort[]> GetBcTargetCsMin()
		{
			return bcTargetCsMin;
		}

		private void SetBcTargetCsMin(List<ushort[]> value)
		{
			bcTargetCsMin = value;
		}

		public List<ushort[]> GetPtTargetCsMin()
		{
			return ptTargetCsMin;
		}

		private void SetPtTargetCsMin(List<ushort[]> value)
		{
			ptTargetCsMin = value;
		}

		public List<ushort[]> GetPrTargetCsMin()
		{
			return prTargetCsMin;
		}

		private void SetPrTargetCsMin(List<ushort[]> value)
		{
			prTargetCsMin = value;
		}

		public List<ushort[]> GetHfbcTargetCsMin()
		{
			return hfbcTargetCsMin;
		}

		private void SetHfbcTargetCsMin(List<ushort[]> value)
		{
			hfbcTargetCsMin = value;
		}

		public List<ushort[]> GetBcReferenceCsMin()
		{
			return bcReferenceCsMin;
		}

		private void SetBcReferenceCsMin(List<ushort[]> value)
		{
			bcReferenceCsMin = value;
		}

		public List<ushort[]> GetPtReferenceCsMin()
		{
			return ptReferenceCsMin;
		}

		private void SetPtReferenceCsMin(List<ushort[]> value)
		{
			ptReferenceCsMin = value;
		}

		public List<ushort[]> GetPrReferenceCsMin()
		{
			return prReferenceCsMin;
		}

		private void SetPrReferenceCsMin(List<ushort[]> value)
		{
			prReferenceCsMin = value;
		}

		public List<ushort[]> GetHfbcReferenceCsMin()
		{
			return hfbcReferenceCsMin;
		}

		private void SetHfbcReferenceCsMin(List<ushort[]> value)
		{
			hfbcReferenceCsMin = value;
		}

		public string GetFileHash()
		{
			return fileHash;
		}

		private void SetFileHash(string value)
		{
			fileHash = value;
		}

		/// <summary>
		/// The default name is "SyncTest" and the check is not optional. The tables stay empty
		/// until LoadThresholdFile succeeds.
		/// </summary>
		public PenSyncTest(string name = "SyncTest", bool optional = false)
			: base(name, true, optional, (ErrorCode)17)
		{
		}

		/// <summary>
		/// Copies only the CheckBase state: the new check gets its own empty threshold lists and a
		/// null fileHash, so its thresholds must be loaded again.
		/// </summary>
		public PenSyncTest(PenSyncTest other)
			: base((CheckBase)other)
		{
		}

		/// <summary>
		/// Returns true only for a path ending in .csvs (any case) whose decrypted text passes
		/// ParseThresholdMap. Any path not ending in .csvs returns false without the file being
		/// opened. Any exception while opening, hashing, decrypting or parsing is caught and also
		/// gives false.
		/// </summary>
		public bool LoadThresholdFile(string path, bool allowPlainText = false)
		{
			allowPlainText = false;
			if (path.EndsWith(".csv", StringComparison.OrdinalIgnoreCase) && allowPlainText)
			{
				using (FileStream fileStream = File.OpenRead(path))
				{
					using (StreamReader streamReader = new StreamReader(fileStream))
					{
						string value = streamReader.ReadToEnd();
						byte[] bytes = Encoding.ASCII.GetBytes(value);
						thresholdStream = new MemoryStream(bytes);
					}
					if (!ParseThresholdMap())
					{
						return false;
					}
				}
			}
			else if (path.EndsWith(".csvs", StringComparison.OrdinalIgnoreCase))
			{
				// This provider only carries the key and IV from CryptoKeys. Decryption itself
				// uses the TripleDES instance created below with its default CBC mode and PKCS7
				// padding, so a wrong key or a truncated file throws while reading, and that throw
				// is caught.
				TripleDESCryptoServiceProvider tripleDESCryptoServiceProvider = new TripleDESCryptoServiceProvider
				{
					Key = CryptoKeys.TripleDesKey,
					IV = CryptoKeys.TripleDesIV
				};
				try
				{
					// First pass: MD5 is taken over the encrypted bytes from offset 0 to the end,
					// before any decryption.
					using (FileStream fileStream2 = File.OpenRead(path))
					{
						if (fileStream2 != null)
						{
							fileStream2.Seek(0L, SeekOrigin.Begin);
							byte[] value2 = MD5.Create().ComputeHash(fileStream2);
							fileStream2.Seek(0L, SeekOrigin.Begin);
							StringBuilder stringBuilder = new StringBuilder();
							byte[] array = value2;
							// Each hash byte becomes two lowercase hex digits, for example 0x0A
							// gives "0a", so the 16-byte digest yields a 32-character string.
							foreach (byte hashByte in array)
							{
								stringBuilder.Append(hashByte.ToString("x2"));
							}
							SetFileHash(stringBuilder.ToString());
						}
					}
					// Second, separate open: the hashing pass read its stream to the end, so
					// decryption starts on a fresh stream at offset 0.
					using (FileStream fileStream3 = File.OpenRead(path))
					using (TripleDES tripleDES = TripleDES.Create())
					using (CryptoStream stream = new CryptoStream(fileStream3, tripleDES.CreateDecryptor(tripleDESCryptoServiceProvider.Key, tripleDESCryptoServiceProvider.IV), CryptoStreamMode.Read))
					using (StreamReader streamReader2 = new StreamReader(stream))
					{
						// StreamReader decodes the plaintext, then ASCII encoding replaces any
						// non-ASCII character with '?' before parsing.
						string value = streamReader2.ReadToEnd();
						byte[] bytes2 = Encoding.ASCII.GetBytes(value);
						thresholdStream = new MemoryStream(bytes2);
						// On a false result the using blocks still close the file, the cipher and
						// the reader as the method returns.
						if (!ParseThresholdMap())
						{
							return false;
						}
						// Reached only after a successful parse. The reader disposed in
						// ParseThresholdMap has already closed this stream, and disposing a
						// MemoryStream again is allowed.
						thresholdStream.Dispose();
					}
				}
				catch (Exception)
				{
					return false;
				}
			}
			else
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// The first line must start with the map title and contain "TM40"; otherwise it returns
		/// false with no list touched. Each later line is a section name, for example
		/// "PT/T/CS/Max," followed by ten rows. An empty line or the end of the stream ends the
		/// loop and gives true.
		/// </summary>
		private bool ParseThresholdMap()
		{
			// Maps each of the 32 section header lines to the reader that refills the matching
			// list. A key must match the whole line exactly, including case and the trailing
			// comma.
			Dictionary<string, Action> dictionary = new Dictionary<string, Action>
			{
				{
					"BC/T/CD/Max,",
					ReadBcTargetCdMax
				},
				{
					"PT/T/CD/Max,",
					ReadPtTargetCdMax
				},
				{
					"PR/T/CD/Max,",
					ReadPrTargetCdMax
				},
				{
					"HFBC/T/CD/Max,",
					ReadHfbcTargetCdMax
				},
				{
					"BC/R/CD/Max,",
					ReadBcReferenceCdMax
				},
				{
					"PT/R/CD/Max,",
					ReadPtReferenceCdMax
				},
				{
					"PR/R/CD/Max,",
					ReadPrReferenceCdMax
				},
				{
					"HFBC/R/CD/Max,",
					ReadHfbcReferenceCdMax
				},
				{
					"BC/T/CS/Max,",
					ReadBcTargetCsMax
				},
				{
					"PT/T/CS/Max,",
					ReadPtTargetCsMax
				},
				{
					"PR/T/CS/Max,",
					ReadPrTargetCsMax
				},
				{
					"HFBC/T/CS/Max,",
					ReadHfbcTargetCsMax
				},
				{
					"BC/R/CS/Max,",
					ReadBcReferenceCsMax
				},
				{
					"PT/R/CS/Max,",
					ReadPtReferenceCsMax
				},
				{
					"PR/R/CS/Max,",
					ReadPrReferenceCsMax
				},
				{
					"HFBC/R/CS/Max,",
					ReadHfbcReferenceCsMax
				},
				{
					"BC/T/CD/Min,",
					ReadBcTargetCdMin
				},
				{
					"PT/T/CD/Min,",
					ReadPtTargetCdMin
				},
				{
					"PR/T/CD/Min,",
					ReadPrTargetCdMin
				},
				{
					"HFBC/T/CD/Min,",
					ReadHfbcTargetCdMin
				},
				{
					"BC/R/CD/Min,",
					ReadBcReferenceCdMin
				},
				{
					"PT/R/CD/Min,",
					ReadPtReferenceCdMin
				},
				{
					"PR/R/CD/Min,",
					ReadPrReferenceCdMin
				},
				{
					"HFBC/R/CD/Min,",
					ReadHfbcReferenceCdMin
				},
				{
					"BC/T/CS/Min,",
					ReadBcTargetCsMin
				},
				{
					"PT/T/CS/Min,",
					ReadPtTargetCsMin
				},
				{
					"PR/T/CS/Min,",
					ReadPrTargetCsMin
				},
				{
					"HFBC/T/CS/Min,",
					ReadHfbcTargetCsMin
				},
				{
					"BC/R/CS/Min,",
					ReadBcReferenceCsMin
				},
				{
					"PT/R/CS/Min,",
					ReadPtReferenceCsMin
				},
				{
					"PR/R/CS/Min,",
					ReadPrReferenceCsMin
				},
				{
					"HFBC/R/CS/Min,",
					ReadHfbcReferenceCsMin
				}
			};
			// Kept in a field because the Read methods called through the table pull their rows
			// from this reader.
			thresholdReader = new StreamReader(thresholdStream);
			// An empty stream gives null here, and the StartsWith call then throws;
			// LoadThresholdFile turns that into false.
			string text = thresholdReader.ReadLine();
			if (!text.StartsWith("# Pen Sync Test Threshold Map"))
			{
				return false;
			}
			if (!text.Contains("TM40"))
			{
				return false;
			}
			// Trace: header, "BC/R/CD/Min,", eight number lines, then "" fills bcReferenceCdMin
			// with eight arrays and stops. Any lines after the empty one are ignored.
			while (!thresholdReader.EndOfStream)
			{
				string key = thresholdReader.ReadLine();
				if (key == "")
				{
					break;
				}
				// An unknown or misspelled name throws KeyNotFoundException. Sections already read
				// keep their new rows and later ones stay unchanged.
				dictionary[key]();
			}
			// Disposing the reader also closes thresholdStream, so the next parse needs a new
			// stream.
			thresholdReader.Dispose();
			return true;
		}

		/// <summary>
		/// Clears the list in place and appends exactly CdRowCount rows, one per line. A repeated
		/// section therefore replaces the earlier one rather than adding to it, and anyone holding
		/// the list sees the new rows.
		/// </summary>
		private void ReadCdRows(List<ushort[]> rows)
		{
			rows.Clear();
			for (int i = 0; i < CdRowCount; i++)
			{
				rows.Add(NumberListParser.Parse(thresholdReader.ReadLine()));
			}
		}

		/// <summary>
		/// Same as ReadCdRows but for CS sections, which take CsRowCount (10) lines each.
		/// </summary>
		private void ReadCsRows(List<ushort[]> rows)
		{
			rows.Clear();
			for (int i = 0; i < CsRowCount; i++)
			{
				rows.Add(NumberListParser.Parse(thresholdReader.ReadLine()));
			}
		}

		/// <summary>
		/// The job receives this instance, so it uses whatever tables are loaded at the time it
		/// reads them.
		/// </summary>
		public override WorkerJob CreatePenSyncRunner()
		{
			return new SyncScanTest(this);
		}

		/// <summary>
		/// XML configuration is refused; thresholds for this check come only from
		/// LoadThresholdFile.
		/// </summary>
		public override void LoadFromXmlNode(XmlNode node)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Refused for the same reason as LoadFromXmlNode.
		/// </summary>
		public override void LoadFromXmlElement(XmlElement element)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Each of these 32 readers binds one table key to one list. Cd readers go through
		/// ReadCdRows and Cs readers through ReadCsRows, so the row count follows the CD or CS part
		/// of the key, not Max or Min.
		/// </summary>
		private void ReadBcTargetCdMax()
		{
			ReadCdRows(GetDefinition());
		}

		private void ReadPtTargetCdMax()
		{
			ReadCdRows(GetPtTargetCdMax());
		}

		private void ReadPrTargetCdMax()
		{
			ReadCdRows(GetPrTargetCdMax());
		}

		private void ReadHfbcTargetCdMax()
		{
			ReadCdRows(GetHfbcTargetCdMax());
		}

		private void ReadBcReferenceCdMax()
		{
			ReadCdRows(GetBcReferenceCdMax());
		}

		private void ReadPtReferenceCdMax()
		{
			ReadCdRows(GetPtReferenceCdMax());
		}

		private void ReadPrReferenceCdMax()
		{
			ReadCdRows(GetPrReferenceCdMax());
		}

		private void ReadHfbcReferenceCdMax()
		{
			ReadCdRows(GetHfbcReferenceCdMax());
		}

		/// <summary>
		/// First of the CS readers: from here each call consumes ten lines after its section name
		/// instead of eight.
		/// </summary>
		private void ReadBcTargetCsMax()
		{
			ReadCsRows(GetBcTargetCsMax());
		}

		private void ReadPtTargetCsMax()
		{
			ReadCsRows(GetPtTargetCsMax());
		}

		private void ReadPrTargetCsMax()
		{
			ReadCsRows(GetPrTargetCsMax());
		}

		private void ReadHfbcTargetCsMax()
		{
			ReadCsRows(GetHfbcTargetCsMax());
		}

		private void ReadBcReferenceCsMax()
		{
			ReadCsRows(GetBcReferenceCsMax());
		}

		private void ReadPtReferenceCsMax()
		{
			ReadCsRows(GetPtReferenceCsMax());
		}

		private void ReadPrReferenceCsMax()
		{
			ReadCsRows(GetPrReferenceCsMax());
		}

		private void ReadHfbcReferenceCsMax()
		{
			ReadCsRows(GetHfbcReferenceCsMax());
		}

		/// <summary>
		/// Min sections use the same row counts as Max sections; only the target list differs.
		/// </summary>
		private void ReadBcTargetCdMin()
		{
			ReadCdRows(GetBcTargetCdMin());
		}

		private void ReadPtTargetCdMin()
		{
			ReadCdRows(GetPtTargetCdMin());
		}

		private void ReadPrTargetCdMin()
		{
			ReadCdRows(GetPrTargetCdMin());
		}

		private void ReadHfbcTargetCdMin()
		{
			ReadCdRows(GetHfbcTargetCdMin());
		}

		private void ReadBcReferenceCdMin()
		{
			ReadCdRows(GetBcReferenceCdMin());
		}

		private void ReadPtReferenceCdMin()
		{
			ReadCdRows(GetPtReferenceCdMin());
		}

		private void ReadPrReferenceCdMin()
		{
			ReadCdRows(GetPrReferenceCdMin());
		}

		private void ReadHfbcReferenceCdMin()
		{
			ReadCdRows(GetHfbcReferenceCdMin());
		}

		/// <summary>
		/// Fills its list through the getter, so the list refilled here is the same object
		/// GetBcTargetCsMin returns.
		/// </summary>
		private void ReadBcTargetCsMin()
		{
			ReadCsRows(GetBcTargetCsMin());
		}

		private void ReadPtTargetCsMin()
		{
			ReadCsRows(GetPtTargetCsMin());
		}

		private void ReadPrTargetCsMin()
		{
			ReadCsRows(GetPrTargetCsMin());
		}

		private void ReadHfbcTargetCsMin()
		{
			ReadCsRows(GetHfbcTargetCsMin());
		}

		private void ReadBcReferenceCsMin()
		{
			ReadCsRows(GetBcReferenceCsMin());
		}

		private void ReadPtReferenceCsMin()
		{
			ReadCsRows(GetPtReferenceCsMin());
		}

		private void ReadPrReferenceCsMin()
		{
			ReadCsRows(GetPrReferenceCsMin());
		}

		/// <summary>
		/// Last table entry. A new section needs a field, a getter, a reader like this one and a
		/// matching dictionary key.
		/// </summary>
		private void ReadHfbcReferenceCsMin()
		{
			ReadCsRows(GetHfbcReferenceCsMin());
		}
	}
}
