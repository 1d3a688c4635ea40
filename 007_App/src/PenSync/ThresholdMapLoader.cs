/*
 * Loads pen sync test threshold tables from an encrypted map file and exposes them as 32 lists of
 * ushort rows, one for each combination of BC/PT/PR/HFBC, Tx/Rx, CD/CS and Max/Min. LoadMap
 * records an MD5 fingerprint of the file, decrypts it into an in-memory stream and hands it to
 * ParseMap. ParseMap checks the header line, then reads section labels and dispatches each to a
 * reader that refills one list through ReadCdBlock or ReadCsBlock. Those readers share mapReader,
 * so each block consumes exactly the lines that follow its label.
 */
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System;
using System.Text;
using System.Windows.Forms;
using G;
using C;
using App.ParameterLinks;
using App.Sweep;
using B;
namespace PenSync
{
	/// <summary>
	/// Holds every threshold block loaded by LoadMap, plus the fingerprint of the file they came
	/// from; copies are made with the copy constructor and viewed through CreateView.
	/// </summary>
	internal class ThresholdMapLoader : SyncTestBase
	{
		/// <summary>
		/// CD tables: each list is refilled by ReadCdBlock and holds CdRowCount rows after a
		/// successful load, or stays empty if its section never appeared in the file.
		/// </summary>
		public List<ushort[]> BcTxCdMax
		{
			get { return bcTxCdMax; }
			private set { bcTxCdMax = value; }
		}
		public List<ushort[]> PtTxCdMax
		{
			get { return ptTxCdMax; }
			private set { ptTxCdMax = value; }
		}
		public List<ushort[]> PrTxCdMax
		{
			get { return prTxCdMax; }
			private set { prTxCdMax = value; }
		}
		public List<ushort[]> HfbcTxCdMax
		{
			get { return hfbcTxCdMax; }
			private set { hfbcTxCdMax = value; }
		}
		public List<ushort[]> BcRxCdMax
		{
			get { return bcRxCdMax; }
			private set { bcRxCdMax = value; }
		}
		public List<ushort[]> PtRxCdMax
		{
			get { return ptRxCdMax; }
			private set { ptRxCdMax = value; }
		}
		public List<ushort[]> PrRxCdMax
		{
			get { return prRxCdMax; }
			private set { prRxCdMax = value; }
		}
		public List<ushort[]> HfbcRxCdMax
		{
			get { return hfbcRxCdMax; }
			private set { hfbcRxCdMax = value; }
		}
		public List<ushort[]> BcTxCdMin
		{
			get { return bcTxCdMin; }
			private set { bcTxCdMin = value; }
		}
		public List<ushort[]> PtTxCdMin
		{
			get { return ptTxCdMin; }
			private set { ptTxCdMin = value; }
		}
		public List<ushort[]> PrTxCdMin
		{
			get { return prTxCdMin; }
			private set { prTxCdMin = value; }
		}
		public List<ushort[]> HfbcTxCdMin
		{
			get { return hfbcTxCdMin; }
			private set { hfbcTxCdMin = value; }
		}
		public List<ushort[]> BcRxCdMin
		{
			get { return bcRxCdMin; }
			private set { bcRxCdMin = value; }
		}
		public List<ushort[]> PtRxCdMin
		{
			get { return ptRxCdMin; }
			private set { ptRxCdMin = value; }
		}
		public List<ushort[]> PrRxCdMin
		{
			get { return prRxCdMin; }
			private set { prRxCdMin = value; }
		}
		public List<ushort[]> HfbcRxCdMin
		{
			get { return hfbcRxCdMin; }
			private set { hfbcRxCdMin = value; }
		}
		/// <summary>
		/// CS tables: each list is refilled by ReadCsBlock and holds CsRowCount rows once its
		/// section has been read.
		/// </summary>
		public List<ushort[]> BcTxCsMax
		{
			get { return bcTxCsMax; }
			private set { bcTxCsMax = value; }
		}
		public List<ushort[]> PtTxCsMax
		{
			get { return ptTxCsMax; }
			private set { ptTxCsMax = value; }
		}
		public List<ushort[]> PrTxCsMax
		{
			get { return prTxCsMax; }
			private set { prTxCsMax = value; }
		}
		public List<ushort[]> HfbcTxCsMax
		{
			get { return hfbcTxCsMax; }
			private set { hfbcTxCsMax = value; }
		}
		public List<ushort[]> BcRxCsMax
		{
			get { return bcRxCsMax; }
			private set { bcRxCsMax = value; }
		}
		public List<ushort[]> PtRxCsMax
		{
			get { return ptRxCsMax; }
			private set { ptRxCsMax = value; }
		}
		public List<ushort[]> PrRxCsMax
		{
			get { return prRxCsMax; }
			private set { prRxCsMax = value; }
		}
		public List<ushort[]> HfbcRxCsMax
		{
			get { return hfbcRxCsMax; }
			private set { hfbcRxCsMax = value; }
		}
		public List<ushort[]> BcTxCsMin
		{
			get { return bcTxCsMin; }
			private set { bcTxCsMin = value; }
		}
		public List<ushort[]> PtTxCsMin
		{
			get { return ptTxCsMin; }
			private set { ptTxCsMin = value; }
		}
		public List<ushort[]> PrTxCsMin
		{
			get { return prTxCsMin; }
			private set { prTxCsMin = value; }
		}
		public List<ushort[]> HfbcTxCsMin
		{
			get { return hfbcTxCsMin; }
			private set { hfbcTxCsMin = value; }
		}
		public List<ushort[]> BcRxCsMin
		{
			get { return bcRxCsMin; }
			private set { bcRxCsMin = value; }
		}
		public List<ushort[]> PtRxCsMin
		{
			get { return ptRxCsMin; }
			private set { ptRxCsMin = value; }
		}
		public List<ushort[]> PrRxCsMin
		{
			get { return prRxCsMin; }
			private set { prRxCsMin = value; }
		}
		public List<ushort[]> HfbcRxCsMin
		{
			get { return hfbcRxCsMin; }
			private set { hfbcRxCsMin = value; }
		}
		/// <summary>
		/// Lowercase hex MD5 of the raw encrypted file bytes, 32 characters long; it is set before
		/// decryption starts, so it can hold a value even when LoadMap later returns false.
		/// </summary>
		public string FileHash
		{
			get { return fileHash; }
			private set { fileHash = value; }
		}
		/// <summary>
		/// Backing lists start empty, so the properties never return null even before any file has
		/// been loaded.
		/// </summary>
		private List<ushort[]> bcTxCdMax = new List<ushort[]>();
		private List<ushort[]> ptTxCdMax = new List<ushort[]>();
		private List<ushort[]> prTxCdMax = new List<ushort[]>();
		private List<ushort[]> hfbcTxCdMax = new List<ushort[]>();
		private List<ushort[]> bcRxCdMax = new List<ushort[]>();
		private List<ushort[]> ptRxCdMax = new List<ushort[]>();
		private List<ushort[]> prRxCdMax = new List<ushort[]>();
		private List<ushort[]> hfbcRxCdMax = new List<ushort[]>();
		private List<ushort[]> bcTxCdMin = new List<ushort[]>();
		private List<ushort[]> ptTxCdMin = new List<ushort[]>();
		private List<ushort[]> prTxCdMin = new List<ushort[]>();
		private List<ushort[]> hfbcTxCdMin = new List<ushort[]>();
		private List<ushort[]> bcRxCdMin = new List<ushort[]>();
		private List<ushort[]> ptRxCdMin = new List<ushort[]>();
		private List<ushort[]> prRxCdMin = new List<ushort[]>();
		private List<ushort[]> hfbcRxCdMin = new List<ushort[]>();
		private List<ushort[]> bcTxCsMax = new List<ushort[]>();
		private List<ushort[]> ptTxCsMax = new List<ushort[]>();
		private List<ushort[]> prTxCsMax = new List<ushort[]>();
		private List<ushort[]> hfbcTxCsMax = new List<ushort[]>();
		private List<ushort[]> bcRxCsMax = new List<ushort[]>();
		private List<ushort[]> ptRxCsMax = new List<ushort[]>();
		private List<ushort[]> prRxCsMax = new List<ushort[]>();
		private List<ushort[]> hfbcRxCsMax = new List<ushort[]>();
		private List<ushort[]> bcTxCsMin = new List<ushort[]>();
		private List<ushort[]> ptTxCsMin = new List<ushort[]>();
		private List<ushort[]> prTxCsMin = new List<ushort[]>();
		private List<ushort[]> hfbcTxCsMin = new List<ushort[]>();
		private List<ushort[]> bcRxCsMin = new List<ushort[]>();
		private List<ushort[]> ptRxCsMin = new List<ushort[]>();
		private List<ushort[]> prRxCsMin = new List<ushort[]>();
		private List<ushort[]> hfbcRxCsMin = new List<ushort[]>();
		/// <summary>
		/// Rows read per section: a CD label is followed by 4 data lines and a CS label by 6, and
		/// ParseMap expects the next line after them to be another label.
		/// </summary>
		private const int CdRowCount = 4;
		private const int CsRowCount = 6;
		/// <summary>
		/// Null until a .csvs file has been opened.
		/// </summary>
		private string fileHash;
		/// <summary>
		/// Holds the decrypted map text; ParseMap reads from it and expects it to be positioned at
		/// the start.
		/// </summary>
		private MemoryStream mapStream;
		/// <summary>
		/// Shared by ParseMap and the block readers so that each handler continues from the line
		/// right after its section label.
		/// </summary>
		private StreamReader mapReader;
		/// <summary>
		/// Starts with all threshold lists empty; the name and flag are passed on to the base class
		/// together with PenMode.SyncTest.
		/// </summary>
		public ThresholdMapLoader(string name = "SyncTest", bool flag = false) : base(name, true, flag, PenMode.SyncTest)
		{
		}
		/// <summary>
		/// Each list is copied into a new List, so adding or clearing rows in the copy leaves the
		/// source untouched, but the ushort[] rows themselves are shared and changing an element in
		/// one object changes it in both.
		/// </summary>
		public ThresholdMapLoader(ThresholdMapLoader other) : base(other)
		{
			bcTxCdMax = new List<ushort[]>(other.bcTxCdMax);
			ptTxCdMax = new List<ushort[]>(other.ptTxCdMax);
			prTxCdMax = new List<ushort[]>(other.prTxCdMax);
			hfbcTxCdMax = new List<ushort[]>(other.hfbcTxCdMax);
			bcRxCdMax = new List<ushort[]>(other.bcRxCdMax);
			ptRxCdMax = new List<ushort[]>(other.ptRxCdMax);
			prRxCdMax = new List<ushort[]>(other.prRxCdMax);
			hfbcRxCdMax = new List<ushort[]>(other.hfbcRxCdMax);
			bcTxCdMin = new List<ushort[]>(other.bcTxCdMin);
			ptTxCdMin = new List<ushort[]>(other.ptTxCdMin);
			prTxCdMin = new List<ushort[]>(other.prTxCdMin);
			hfbcTxCdMin = new List<ushort[]>(other.hfbcTxCdMin);
			bcRxCdMin = new List<ushort[]>(other.bcRxCdMin);
			ptRxCdMin = new List<ushort[]>(other.ptRxCdMin);
			prRxCdMin = new List<ushort[]>(other.prRxCdMin);
			hfbcRxCdMin = new List<ushort[]>(other.hfbcRxCdMin);
			bcTxCsMax = new List<ushort[]>(other.bcTxCsMax);
			ptTxCsMax = new List<ushort[]>(other.ptTxCsMax);
			prTxCsMax = new List<ushort[]>(other.prTxCsMax);
			hfbcTxCsMax = new List<ushort[]>(other.hfbcTxCsMax);
			bcRxCsMax = new List<ushort[]>(other.bcRxCsMax);
			ptRxCsMax = new List<ushort[]>(other.ptRxCsMax);
			prRxCsMax = new List<ushort[]>(other.prRxCsMax);
			hfbcRxCsMax = new List<ushort[]>(other.hfbcRxCsMax);
			bcTxCsMin = new List<ushort[]>(other.bcTxCsMin);
			ptTxCsMin = new List<ushort[]>(other.ptTxCsMin);
			prTxCsMin = new List<ushort[]>(other.prTxCsMin);
			hfbcTxCsMin = new List<ushort[]>(other.hfbcTxCsMin);
			bcRxCsMin = new List<ushort[]>(other.bcRxCsMin);
			ptRxCsMin = new List<ushort[]>(other.ptRxCsMin);
			prRxCsMin = new List<ushort[]>(other.prRxCsMin);
			hfbcRxCsMin = new List<ushort[]>(other.hfbcRxCsMin);
			fileHash = other.fileHash;
		}
		/// <summary>
		/// Returns false when decryption, the header check or any section fails, because the catch
		/// turns every exception into false. Paths that match neither branch fall through to true
		/// without loading anything.
		/// </summary>
		public bool LoadMap(string path, bool allowPlainText = false)
		{
			allowPlainText = false;
			if (path.EndsWith(".csv", StringComparison.OrdinalIgnoreCase) && allowPlainText)
			{
				using (FileStream fileStream = File.OpenRead(path))
				{
					using (StreamReader reader = new StreamReader(fileStream))
					{
						string text = reader.ReadToEnd();
						byte[] bytes = Encoding.ASCII.GetBytes(text);
						mapStream = new MemoryStream(bytes);
					}
					if (!ParseMap())
					{
						return false;
					}
				}
			}
			else if (path.EndsWith(".csvs", StringComparison.OrdinalIgnoreCase))
			{
				// This object only carries CipherSettings.Key and CipherSettings.IV; the decryptor
				// itself is created from a separate TripleDES instance further down.
				TripleDESCryptoServiceProvider cipher = new TripleDESCryptoServiceProvider
				{
					Key = CipherSettings.Key,
					IV = CipherSettings.IV
				};
				try
				{
					// The file is opened twice: once to hash the raw bytes and once to decrypt
					// them, so the hash always covers the encrypted content rather than the plain
					// text.
					using (FileStream hashStream = File.OpenRead(path))
					{
						if (hashStream != null)
						{
							hashStream.Seek(0, SeekOrigin.Begin);
							byte[] hash = MD5.Create().ComputeHash(hashStream);
							hashStream.Seek(0, SeekOrigin.Begin);
							StringBuilder hashText = new StringBuilder();
							foreach (byte value in hash)
							{
								// Each byte becomes two lowercase hex digits, so a 16-byte MD5
								// digest yields a 32-character string.
								hashText.Append(value.ToString("x2"));
							}
							FileHash = hashText.ToString();
						}
					}
					using (FileStream encryptedStream = File.OpenRead(path))
					{
						using (TripleDES tripleDes = TripleDES.Create())
						{
							// Decryption happens while reading, so a wrong key or corrupt padding
							// throws from ReadToEnd and is turned into false by the catch below.
							using (CryptoStream cryptoStream = new CryptoStream(encryptedStream, tripleDes.CreateDecryptor(cipher.Key, cipher.IV), CryptoStreamMode.Read))
							{
								using (StreamReader decryptedReader = new StreamReader(cryptoStream))
								{
									string plainText = decryptedReader.ReadToEnd();
									// The decrypted text is re-encoded as ASCII before parsing;
									// any character outside ASCII becomes '?' and would then fail
									// to match a section label.
									byte[] plainBytes = Encoding.ASCII.GetBytes(plainText);
									mapStream = new MemoryStream(plainBytes);
									if (!ParseMap())
									{
										return false;
									}
									// Only reached after a successful parse; on failure the early
									// return leaves this stream undisposed.
									mapStream.Dispose();
								}
							}
						}
					}
				}
				catch (Exception)
				{
					// Also covers exceptions thrown inside ParseMap, such as an unknown section
					// label or a missing header line.
					return false;
				}
			}
			return true;
		}
		/// <summary>
		/// Returns false only when the header is rejected; an unknown label or a short block throws
		/// instead, and any lists already refilled before that point keep their new rows.
		/// </summary>
		private bool ParseMap()
		{
			// Keys include the trailing comma, so a label line must match exactly, for example
			// "BC/T/CD/Max,"; a line with extra spaces or columns is not found and throws
			// KeyNotFoundException.
			Dictionary<string, Action> handlers = new Dictionary<string, Action>
			{
				{"BC/T/CD/Max,", ReadBcTxCdMax},
				{"PT/T/CD/Max,", ReadPtTxCdMax},
				{"PR/T/CD/Max,", ReadPrTxCdMax},
				{"HFBC/T/CD/Max,", ReadHfbcTxCdMax},
				{"BC/R/CD/Max,", ReadBcRxCdMax},
				{"PT/R/CD/Max,", ReadPtRxCdMax},
				{"PR/R/CD/Max,", ReadPrRxCdMax},
				{"HFBC/R/CD/Max,", ReadHfbcRxCdMax},
				{"BC/T/CS/Max,", ReadBcTxCsMax},
				{"PT/T/CS/Max,", ReadPtTxCsMax},
				{"PR/T/CS/Max,", ReadPrTxCsMax},
				{"HFBC/T/CS/Max,", ReadHfbcTxCsMax},
				{"BC/R/CS/Max,", ReadBcRxCsMax},
				{"PT/R/CS/Max,", ReadPtRxCsMax},
				{"PR/R/CS/Max,", ReadPrRxCsMax},
				{"HFBC/R/CS/Max,", ReadHfbcRxCsMax},
				{"BC/T/CD/Min,", ReadBcTxCdMin},
				{"PT/T/CD/Min,", ReadPtTxCdMin},
				{"PR/T/CD/Min,", ReadPrTxCdMin},
				{"HFBC/T/CD/Min,", ReadHfbcTxCdMin},
				{"BC/R/CD/Min,", ReadBcRxCdMin},
				{"PT/R/CD/Min,", ReadPtRxCdMin},
				{"PR/R/CD/Min,", ReadPrRxCdMin},
				{"HFBC/R/CD/Min,", ReadHfbcRxCdMin},
				{"BC/T/CS/Min,", ReadBcTxCsMin},
				{"PT/T/CS/Min,", ReadPtTxCsMin},
				{"PR/T/CS/Min,", ReadPrTxCsMin},
				{"HFBC/T/CS/Min,", ReadHfbcTxCsMin},
				{"BC/R/CS/Min,", ReadBcRxCsMin},
				{"PT/R/CS/Min,", ReadPtRxCsMin},
				{"PR/R/CS/Min,", ReadPrRxCsMin},
				{"HFBC/R/CS/Min,", ReadHfbcRxCsMin}
			};
			mapReader = new StreamReader(mapStream);
			// An empty stream makes ReadLine return null, and the StartsWith call below then
			// throws rather than returning false.
			string header = mapReader.ReadLine();
			// Header rule worked through: "# Pen Sync Test Threshold Map" is accepted; "...
			// version 2" is rejected because it mentions a version without CI40; "... CI40 version
			// 2" is accepted.
			if (!header.StartsWith("# Pen Sync Test Threshold Map"))
			{
				return false;
			}
			else if (!header.Contains("CI40") && header.Contains("version"))
			{
				return false;
			}
			while (!mapReader.EndOfStream)
			{
				string line = mapReader.ReadLine();
				// A blank line ends the parse early, and anything after it is ignored; if there is
				// no blank line, the loop runs until the end of the stream.
				if (line == "")
				{
					break;
				}
				// Each handler consumes its block's rows from mapReader, so the next ReadLine
				// returns the following section label. A label that appears twice is handled
				// again, and its list ends up with the later block.
				handlers[line]();
			}
			// Disposing the reader also disposes mapStream beneath it, which makes the later
			// Dispose call in LoadMap redundant but harmless.
			mapReader.Dispose();
			return true;
		}
		private void ReadCdBlock(List<ushort[]> target)
		{
			// Clearing first means a reload replaces the previous rows instead of appending to
			// them.
			target.Clear();
			for (int row = 0; row < CdRowCount; row++)
			{
				// If the file ends inside a block, ReadLine returns null and that null is what
				// RowParser.ParseHexRow receives.
				target.Add(RowParser.ParseHexRow(mapReader.ReadLine()));
			}
		}
		private void ReadCsBlock(List<ushort[]> target)
		{
			// Same contract as ReadCdBlock but with six rows; a CS label followed by only four
			// rows would consume the next label as data.
			target.Clear();
			for (int row = 0; row < CsRowCount; row++)
			{
				target.Add(RowParser.ParseHexRow(mapReader.ReadLine()));
			}
		}
		/// <summary>
		/// Builds a new MapView over this loader on every call; the view receives this object
		/// itself, not a copy.
		/// </summary>
		public override IMapView CreateView()
		{
			MapView view = new MapView(this);
			return view;
		}
		/// <summary>
		/// Each handler below is bound to one label in ParseMap's dictionary and only chooses the
		/// target list and the block size, 4 rows for CD and 6 for CS.
		/// </summary>
		private void ReadBcTxCdMax()
		{
			ReadCdBlock(BcTxCdMax);
		}
		private void ReadPtTxCdMax()
		{
			ReadCdBlock(PtTxCdMax);
		}
		private void ReadPrTxCdMax()
		{
			ReadCdBlock(PrTxCdMax);
		}
		private void ReadHfbcTxCdMax()
		{
			ReadCdBlock(HfbcTxCdMax);
		}
		private void ReadBcRxCdMax()
		{
			ReadCdBlock(BcRxCdMax);
		}
		private void ReadPtRxCdMax()
		{
			ReadCdBlock(PtRxCdMax);
		}
		private void ReadPrRxCdMax()
		{
			ReadCdBlock(PrRxCdMax);
		}
		private void ReadHfbcRxCdMax()
		{
			ReadCdBlock(HfbcRxCdMax);
		}
		/// <summary>
		/// CS handlers read six rows each; pairing a CS list with ReadCdBlock would leave two data
		/// rows to be read as labels.
		/// </summary>
		private void ReadBcTxCsMax()
		{
			ReadCsBlock(BcTxCsMax);
		}
		private void ReadPtTxCsMax()
		{
			ReadCsBlock(PtTxCsMax);
		}
		private void ReadPrTxCsMax()
		{
			ReadCsBlock(PrTxCsMax);
		}
		private void ReadHfbcTxCsMax()
		{
			ReadCsBlock(HfbcTxCsMax);
		}
		private void ReadBcRxCsMax()
		{
			ReadCsBlock(BcRxCsMax);
		}
		private void ReadPtRxCsMax()
		{
			ReadCsBlock(PtRxCsMax);
		}
		private void ReadPrRxCsMax()
		{
			ReadCsBlock(PrRxCsMax);
		}
		private void ReadHfbcRxCsMax()
		{
			ReadCsBlock(HfbcRxCsMax);
		}
		/// <summary>
		/// Min tables use the same block sizes as the Max tables for the same CD or CS kind.
		/// </summary>
		private void ReadBcTxCdMin()
		{
			ReadCdBlock(BcTxCdMin);
		}
		private void ReadPtTxCdMin()
		{
			ReadCdBlock(PtTxCdMin);
		}
		private void ReadPrTxCdMin()
		{
			ReadCdBlock(PrTxCdMin);
		}
		private void ReadHfbcTxCdMin()
		{
			ReadCdBlock(HfbcTxCdMin);
		}
		private void ReadBcRxCdMin()
		{
			ReadCdBlock(BcRxCdMin);
		}
		private void ReadPtRxCdMin()
		{
			ReadCdBlock(PtRxCdMin);
		}
		private void ReadPrRxCdMin()
		{
			ReadCdBlock(PrRxCdMin);
		}
		private void ReadHfbcRxCdMin()
		{
			ReadCdBlock(HfbcRxCdMin);
		}
		/// <summary>
		/// Last group of handlers: the CS Min tables, each read through ReadCsBlock.
		/// </summary>
		private void ReadBcTxCsMin()
		{
			ReadCsBlock(BcTxCsMin);
		}
		private void ReadPtTxCsMin()
		{
			ReadCsBlock(PtTxCsMin);
		}
		private void ReadPrTxCsMin()
		{
			ReadCsBlock(PrTxCsMin);
		}
		private void ReadHfbcTxCsMin()
		{
			ReadCsBlock(HfbcTxCsMin);
		}
		private void ReadBcRxCsMin()
		{
			ReadCsBlock(BcRxCsMin);
		}
		private void ReadPtRxCsMin()
		{
			ReadCsBlock(PtRxCsMin);
		}
		private void ReadPrRxCsMin()
		{
			ReadCsBlock(PrRxCsMin);
		}
		private void ReadHfbcRxCsMin()
		{
			ReadCsBlock(HfbcRxCsMin);
		}
	}
}
