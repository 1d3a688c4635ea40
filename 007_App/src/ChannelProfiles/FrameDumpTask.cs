/*
 * Writes frames captured from a DeviceConnection to a text file on a BackgroundWorker thread.
 * FrameDumpTask.DoWork chooses one of three dump routines from the trigger mode and the append
 * flag. Each routine clamps a row/column window and writes a report header. For range triggers it
 * then waits for a matching frame. Finally it captures frames in a paced retry loop and writes
 * each one as a CSV table, reporting progress and honouring cancellation. CaptureSeriesTask
 * instead collects a fixed number of samples with a delay between them and writes them afterwards
 * in two sections.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using SelsaTiaGui;
using LogUtil;

namespace ChannelProfiles
{
	using Control;

	#region dump games

	class FrameDumpTask : Capture.BackgroundTask // dump games
	{
		DeviceConnection device;
		string filePath;
		Capture.ChannelDescriptor channel;
		int imageCount;
		bool appendMode;
		/// <summary>
		/// Chooses the dump routine in DoWork and, for the range modes, the frame that must be seen
		/// before counting starts.
		/// </summary>
		TriggerMode trigger;

		/// <summary>
		/// appendMode defaults to false, which sends every non-immediate dump to DumpToFile, and
		/// that routine overwrites filePath.
		/// </summary>
		public FrameDumpTask( DeviceConnection device, string filePath, Capture.ChannelDescriptor channel, int imageCount, TriggerMode trigger, bool appendMode = false ) // dumping data
		{
			this.device = device;
			this.filePath = filePath;
			this.channel = channel;
			this.imageCount = imageCount;
			this.trigger = trigger;
			this.appendMode = appendMode;
		}

		/// <summary>
		/// Only DumpRawImages stores this in DoWorkEventArgs.Result; the other two routines report
		/// failure by throwing instead.
		/// </summary>
		public class DumpResult : Capture.BackgroundTask.TaskResultBase
		{
			public bool Success { get; private set; }
			public string Message { get; private set; }

			public DumpResult( bool success, string message )
			{
				Success = success;
				Message = message;
			}
		}
		
		/// <summary>
		/// The base Matches accepts every frame, so FreeRunMode and ImmediateMode never wait; only
		/// the two range classes override it.
		/// </summary>
		public abstract class TriggerMode
		{
			public virtual bool Matches( Capture.ImageData image ) { return true; }
		}

		public class FreeRunMode : TriggerMode
		{
		}

		public class ImmediateMode : TriggerMode
		{
		}

		public class RangeTrigger : TriggerMode
		{
			public int Lower { get; private set; }
			public int Upper { get; private set; }

			/// <summary>
			/// Note the argument order: upper comes first, then lower.
			/// </summary>
			public RangeTrigger( int upper, int lower )
			{
				Upper = upper;
				Lower = lower;
			}

			/// <summary>
			/// Scans rows bounded by image.a() and columns bounded by image.A(), and returns true
			/// at the first value inside the inclusive band Lower..Upper. With Lower 10 and Upper
			/// 20, a value of 20 matches and 21 does not. An image with no rows or columns returns
			/// false.
			/// </summary>
			public override bool Matches( Capture.ImageData image )
			{
				for ( int row = 0; row < image.a(); row++ )
				{
					for ( int column = 0; column < image.A(); column++ )
					{
						if ( image.A( column, row ) >= this.Lower && image.A( column, row ) <= this.Upper )
						{
							return true;
						}
					}
				}

				return false;
			}
		}

		public class OutOfRangeTrigger : TriggerMode
		{
			public int Lower { get; private set; }
			public int Upper { get; private set; }

			/// <summary>
			/// As in RangeTrigger, upper is the first argument.
			/// </summary>
			public OutOfRangeTrigger( int upper, int lower )
			{
				Upper = upper;
				Lower = lower;
			}

			/// <summary>
			/// Matches on the first value at or below Lower, or at or above Upper, so the bounds
			/// themselves count as out of range. With Lower 10 and Upper 20, values 10 and 20 both
			/// match, while 15 does not.
			/// </summary>
			public override bool Matches( Capture.ImageData image )
			{
				for ( int row = 0; row < image.a(); row++ )
				{
					for ( int column = 0; column < image.A(); column++ )
					{
						if ( image.A( column, row ) <= this.Lower || image.A( column, row ) >= this.Upper )
						{
							return true;
						}
					}
				}

				return false;
			}
		}

		/// <summary>
		/// ImmediateMode always goes to DumpRawImages, whatever appendMode is. Otherwise appendMode
		/// true appends through DumpTriggered, and false rewrites the file through DumpToFile. For
		/// example, a RangeTrigger with appendMode false ends in DumpToFile.
		/// </summary>
		public override void DoWork( BackgroundWorker worker, DoWorkEventArgs e )
		{
			if ( trigger is ImmediateMode )
			{
				DumpRawImages( worker, e );
				return;
			}

			if ( appendMode )
			{
				DumpTriggered( worker, e );
				return;
			}

			DumpToFile( worker, e );
		}

		// dump with raw image.
		private void DumpRawImages( BackgroundWorker worker, DoWorkEventArgs e )
		{
			int rowStart, rowEnd, colStart, colEnd;

			// open folder or file
			using ( FileStream fileStream = new FileStream( filePath, FileMode.Append, FileAccess.Write, FileShare.Read ) )
			using ( StreamWriter sw = new StreamWriter( fileStream ) )
			{
				int XRES = device.G();
				int YRES = device.g();

				// The window starts from the device values and is clamped into rows 0..YRES-1 and
				// columns 0..XRES-1. With YRES 40, a row end of 50 becomes 39. If any of the reads
				// throws, the catch falls back to the whole frame.
				try
				{
					// 範圍
					rowStart = device.o();
					rowEnd = device.P();
					colStart = device.n();
					colEnd = device.O();

					rowStart = Math.Max( rowStart, 0 );
					colStart = Math.Max( colStart, 0 );
					rowEnd = Math.Min( rowEnd, YRES - 1 );
					colEnd = Math.Min( colEnd, XRES - 1 );
				}
				catch
				{
					rowStart = 0;
					rowEnd = YRES - 1;
					colStart = 0;
					colEnd = XRES - 1;
				}

				// The header goes in before any frame, so a later failure still leaves it in the
				// file.
				sw.WriteLine( Capture.ImageDumpReport.BuildDumpReport( device, channel, false, true, imageCount ) ); // information

				// First image

				try
				{
					// This call runs once before the loop, with 1 or 0 chosen by aE(). If it
					// throws, the dump ends with failure code #0002 before any frame is written.
					if ( device.aE() )
					{
						device.A( channel, 1, 0 );
					}
					else
					{
						device.A( channel, 0, 0 );
					}
				}
				catch
				{
					e.Result = new DumpResult( false, ">> Dump " + channel.A() + " Data, FAIL: Unable to get frame image #0002\r\n" );
					return;
				}

				// get image and save to file
				int failures = 0;
				// index advances only after a frame is written, so a failed attempt retries the
				// same image number.
				for ( int index = 0; index < imageCount; )
				{
					// Every attempt, retries included, waits 50 ms first.
					Thread.Sleep( 50 );

					Capture.ImageData frame = null;
					try
					{
						var capturer = device.B( channel );

						if ( device.aE() )
						{
							device.A( channel, 1, 0 );
						}
						else
						{
							device.A( channel, 0, 0 );
						}

						// Frames for the channel equal to device.aN().cne.E() come from
						// capturer.C() without the window; other channels pass the clamped window
						// to capturer.A.
						if ( channel == device.aN().cne.E() )
						{
							frame = capturer.C();
						}
						else
						{
							frame = capturer.A( rowStart, rowEnd, colStart, colEnd );
						}

						frame.A( device.p(), device.Q(), device.q() );

						// The frame is also stored in the main form's fkk field before it is
						// written.
						SelsaTiaGui.Program.GetMainForm().fkk = frame;
					}
					catch
					{
						// failures is tested before it is incremented, so counts 0 through 4 allow
						// five consecutive retries, and the sixth consecutive failure ends with
						// #0003. If the retry call itself throws, the result is #0004.
						if ( failures++ < 5 )
						{
							try
							{
								if ( device.aE() )
								{
									device.A( channel, 1, 0 );
								}
								else
								{
									device.A( channel, 0, 0 );
								}
								continue;
							}
							catch
							{
								e.Result = new DumpResult( false, ">> Dump " + channel.A() + " Data, FAIL: Unable to get frame image #0004\r\n" );
								return;
							}
						}

						e.Result = new DumpResult( false, ">> Dump " + channel.A() + " Data, FAIL: Unable to get frame image #0003\r\n" );
						return;
					}

					// A success resets the count, so the limit applies only to consecutive
					// failures.
					failures = 0;

					sw.Write( Capture.ImageDumpReport.BuildCsvTable( device, frame, string.Format( "@@ Raw Image {0}", index + 1 ) ) ); // an image

					// Cancellation is checked after the frame is written, so the last frame stays
					// in the file.
					if ( worker.CancellationPending )
					{
						e.Cancel = true;
						return;
					}
					else if ( worker.WorkerReportsProgress )
					{
						// Percent of frames done: with imageCount 3, index 0 reports 33 and index
						// 2 reports 100.
						worker.ReportProgress( ( ( index + 1 ) * 100 ) / imageCount );
					}

					index++;
				}
			}

			// Reached only when every frame was written; the early returns leave either their own
			// result or the Cancel flag.
			e.Result = new DumpResult( true, ">> Dump " + channel.A() + " Data, PASS\r\n" );
		}

		// dump with triggers image.
		private void DumpTriggered( BackgroundWorker worker, DoWorkEventArgs e ) // worker、work event
		{
			int rowStart, rowEnd, colStart, colEnd;

			// open folder or file
			using ( FileStream fileStream = new FileStream( filePath, FileMode.Append, FileAccess.Write, FileShare.Read ) )
			using ( StreamWriter sw = new StreamWriter( fileStream ) )
			{
				int XRES = device.G();
				int YRES = device.g();

				try
				{
					// 範圍
					rowStart = device.o();
					rowEnd = device.P();
					colStart = device.n();
					colEnd = device.O();

					rowStart = Math.Max( rowStart, 0 );
					colStart = Math.Max( colStart, 0 );
					rowEnd = Math.Min( rowEnd, YRES - 1 );
					colEnd = Math.Min( colEnd, XRES - 1 );
				}
				catch
				{
					rowStart = 0;
					rowEnd = YRES - 1;
					colStart = 0;
					colEnd = XRES - 1;
				}

				sw.WriteLine( Capture.ImageDumpReport.BuildDumpReport( device, channel, false, true, imageCount ) ); // information

				// get image
				if ( trigger is RangeTrigger || trigger is OutOfRangeTrigger )
				{
					if ( worker.WorkerReportsProgress )
					{
						worker.ReportProgress( 0, "Waiting trigger..." );
					}

					Capture.ImageData triggerFrame = null;
					bool triggered = false;

					try
					{
						if ( device.aE() )
						{
							device.A( channel, 1, 0 );
						}
						else
						{
							device.A( channel, 0, 0 );
						}
					}
					catch
					{
						throw new Exception( "Unable to get frame image #0000" );
					}

					// Captures frames until one passes trigger.Matches. There is no attempt limit,
					// so only a match, an exception or cancellation ends the wait.
					do
					{
						Thread.Sleep( 50 );

						try
						{
							var capturer = device.B( channel );

							if ( device.aE() )
							{
								device.A( channel, 1, 0 );
							}
							else
							{
								device.A( channel, 0, 0 );
							}

							if ( channel == device.aN().cne.E() )
							{
								triggerFrame = capturer.C();
							}
							else
							{
								triggerFrame = capturer.A( rowStart, rowEnd, colStart, colEnd );
							}

							triggerFrame.A( device.p(), device.Q(), device.q() );
						}
						catch
						{
							throw new Exception( "Unable to get frame image #0001" );
						}

						triggered = trigger.Matches( triggerFrame );

						// If cancellation is pending, the routine returns even when this frame
						// matched, so nothing from the wait is written.
						if ( worker.CancellationPending )
						{
							e.Cancel = true;
							return;
						}
					} while ( !triggered );

					// The matching frame is saved as image 1.
					sw.Write( Capture.ImageDumpReport.BuildCsvTable( device, triggerFrame, string.Format( "@@ Raw Image {0}", 1 ) ) ); // an image

					if ( worker.WorkerReportsProgress )
					{
						worker.ReportProgress( ( 1 * 100 ) / imageCount, "Trigged" );
					}

				}

				// Runs for every mode before the counting loop; a throw here surfaces as exception
				// #0002.
				try
				{
					if ( device.aE() )
					{
						device.A( channel, 1, 0 );
					}
					else
					{
						device.A( channel, 0, 0 );
					}
				}
				catch
				{
					throw new Exception( "Unable to get frame image #0002" );
				}

				// get image and save to file
				int failures = 0;
				// Both trigger modes start at 1 so the trigger frame counts as image 1 and
				// imageCount frames are saved.
				for ( int index = ( trigger is RangeTrigger || trigger is OutOfRangeTrigger ) ? 1 : 0; index < imageCount; )
				{
					Thread.Sleep( 50 );

					Capture.ImageData frame = null;
					try
					{
						var capturer = device.B( channel );

						if ( device.aE() )
						{
							device.A( channel, 1, 0 );
						}
						else
						{
							device.A( channel, 0, 0 );
						}

						if ( channel == device.aN().cne.E() )
						{
							frame = capturer.C();
						}
						else
						{
							frame = capturer.A( rowStart, rowEnd, colStart, colEnd );
						}

						frame.A( device.p(), device.Q(), device.q() );
					}
					catch
					{
						// Same five-retry rule as DumpRawImages, but each retry shows a blocking
						// message box with the running failure count, and the sixth consecutive
						// failure throws #0004.
						if ( failures++ < 5 )
						{
							MessageBox.Show( "Unable to get frame image 0003 err=" + failures.ToString() );

							if ( device.aE() )
							{
								device.A( channel, 1, 0 );
							}
							else
							{
								device.A( channel, 0, 0 );
							}


							continue;
						}

						throw new Exception( "Unable to get frame image #0004" );
					}

					failures = 0;

					sw.Write( Capture.ImageDumpReport.BuildCsvTable( device, frame, string.Format( "@@ Raw Image {0}", index + 1 ) ) ); // an image

					if ( worker.CancellationPending )
					{
						e.Cancel = true;
						// Cancellation leaves the loop with break; the using blocks still flush
						// and close the file.
						break;
					}
					else if ( worker.WorkerReportsProgress )
					{
						worker.ReportProgress( ( ( index + 1 ) * 100 ) / imageCount );
					}

					index++;
				}


			}
		}

		/// <summary>
		/// Overwrites filePath rather than appending, and can take its window from the device as a
		/// ChannelRange.
		/// </summary>
		public void DumpToFile( BackgroundWorker worker, DoWorkEventArgs e )
		{
			int rowStart, rowEnd, colStart, colEnd;

			int XRES = device.G();
			int YRES = device.g();


			{
				// Full-frame defaults keep the four bounds assigned when a range is used and the
				// clamped read is skipped.
				rowStart = 0;
				rowEnd = YRES - 1;
				colStart = 0;
				colEnd = XRES - 1;

				Control.ChannelRange range = null;
				// A device implementing ITouchAcquirer may supply a ChannelRange. When Acquire
				// returns null, the clamped row/column window is read as in the other routines.
				if ( device is Control.ITouchAcquirer )
				{
					range = ( device as Control.ITouchAcquirer ).Acquire();
				}

				if ( range == null )
				{
					try
					{
						rowStart = device.o();
						rowEnd = device.P();
						colStart = device.n();
						colEnd = device.O();

						rowStart = Math.Max( rowStart, 0 );
						colStart = Math.Max( colStart, 0 );
						rowEnd = Math.Min( rowEnd, YRES - 1 );
						colEnd = Math.Min( colEnd, XRES - 1 );
					}
					catch
					{
						rowStart = 0;
						rowEnd = YRES - 1;
						colStart = 0;
						colEnd = XRES - 1;
					}
				}

				// open folder or file
				using ( StreamWriter sw = new StreamWriter( filePath, false ) )
				{
					sw.WriteLine( Capture.ImageDumpReport.BuildDumpReport( device, channel, false, true, imageCount ) ); // information

					// get image
					if ( trigger is RangeTrigger || trigger is OutOfRangeTrigger )
					{
						if ( worker.WorkerReportsProgress )
						{
							worker.ReportProgress( 0, "Waiting trigger..." );
						}

						Capture.ImageData triggerFrame = null;
						bool triggered = false;

						try
						{
							if ( device.aE() )
							{
								device.A( channel, 1, 0 );
							}
							else
							{
								device.A( channel, 0, 0 );
							}
						}
						catch
						{
							throw new Exception( "Unable to get frame image #0000" );
						}

						do
						{
							Thread.Sleep( 50 );
							try
							{
								var capturer = device.B( channel );

								if ( device.aE() )
								{
									device.A( channel, 1, 0 );
								}
								else
								{
									device.A( channel, 0, 0 );
								}

								// With a range, both the capture call and the frame's A call take
								// the range. Without one, they take the clamped window and the
								// three device values.
								if ( channel == device.aN().cne.E() )
								{
									triggerFrame = capturer.C();
								}
								else if ( range != null )
								{
									triggerFrame = capturer.A( range );
								}
								else
								{
									triggerFrame = capturer.A( rowStart, rowEnd, colStart, colEnd );
								}

								if ( range != null )
								{
									triggerFrame.A( range );
								}
								else
								{
									triggerFrame.A( device.p(), device.Q(), device.q() );
								}
							}
							catch
							{
								throw new Exception( "Unable to get frame image #0001" );
							}

							triggered = trigger.Matches( triggerFrame );

							if ( worker.CancellationPending )
							{
								e.Cancel = true;
								return;
							}
						} while ( !triggered );

						// Labels here use the channel's string form instead of the "@@ Raw Image"
						// text of the appending routines.
						sw.Write( Capture.ImageDumpReport.BuildCsvTable( device, triggerFrame, string.Format( "# {0} Image {1}", channel, 1 ) ) ); // an image

						if ( worker.WorkerReportsProgress )
						{
							worker.ReportProgress( ( 1 * 100 ) / imageCount, "Trigged" );
						}

					}

					try
					{
						if ( device.aE() )
						{
							device.A( channel, 1, 0 );
						}
						else
						{
							device.A( channel, 0, 0 );
						}
					}
					catch
					{
						throw new Exception( "Unable to get frame image #0002" );
					}

					int failures = 0;
					// The same trigger offset as in DumpTriggered, so the trigger frame
					// counts as image 1.
					for ( int index = ( trigger is RangeTrigger || trigger is OutOfRangeTrigger ) ? 1 : 0; index < imageCount; )
					{
						Thread.Sleep( 50 );

						Capture.ImageData frame = null;
						try
						{
							var capturer = device.B( channel );

							if ( device.aE() )
							{
								device.A( channel, 1, 0 );
							}
							else
							{
								device.A( channel, 0, 0 );
							}

							if ( channel == device.aN().cne.E() )
							{
								frame = capturer.C();
							}
							else if ( range != null )
							{
								frame = capturer.A( range );
							}
							else
							{
								frame = capturer.A( rowStart, rowEnd, colStart, colEnd );
							}

							if ( range != null )
							{
								frame.A( range );
							}
							else
							{
								frame.A( device.p(), device.Q(), device.q() );
							}
						}
						catch
						{
							if ( failures++ < 5 )
							{
								MessageBox.Show( "Unable to get frame image 0003 err=" + failures.ToString() );

								if ( device.aE() )
								{
									device.A( channel, 1, 0 );
								}
								else
								{
									device.A( channel, 0, 0 );
								}


								continue;
							}

							throw new Exception( "Unable to get frame image #0004" );
						}

						failures = 0;

						// Each label combines the channel's string form with index + 1.
						sw.Write( Capture.ImageDumpReport.BuildCsvTable( device, frame, string.Format( "# {0} Image{1}", channel, index + 1 ) ) ); // an image

						if ( worker.CancellationPending )
						{
							e.Cancel = true;
							break;
						}
						else if ( worker.WorkerReportsProgress )
						{
							worker.ReportProgress( ( ( index + 1 ) * 100 ) / imageCount );
						}

						index++;
					}
				}

			}
		}

	}

	/// <summary>
	/// Records count samples from the device, spaced by delay milliseconds, then writes them as two
	/// blocks.
	/// </summary>
	class CaptureSeriesTask : Capture.BackgroundTask
	{
		DeviceConnection device;
		string filePath;
		Capture.ChannelDescriptor channel;
		int delay;
		int count;

		public CaptureSeriesTask( DeviceConnection device, string filePath, Capture.ChannelDescriptor channel, int delay, int count )
		{
			this.device = device;
			this.filePath = filePath;
			this.channel = channel;
			this.delay = delay;
			this.count = count;
		}

		public override void DoWork( BackgroundWorker worker, DoWorkEventArgs e )
		{
			// ReportProgress is called unconditionally, so the worker must have
			// WorkerReportsProgress enabled; BackgroundWorker throws otherwise.
			worker.ReportProgress( 0, "Start..." );

			// open folder or file
			using ( StreamWriter file_obj = new StreamWriter( filePath ) )
			{
				int XRES = device.G();
				int YRES = device.g();

				int rowStart, rowEnd, colStart, colEnd;

				try
				{
					// 範圍
					rowStart = device.o();
					rowEnd = device.P();
					colStart = device.n();
					colEnd = device.O();

					rowStart = Math.Max( rowStart, 0 );
					colStart = Math.Max( colStart, 0 );
					rowEnd = Math.Min( rowEnd, YRES - 1 );
					colEnd = Math.Min( colEnd, XRES - 1 );
				}
				catch
				{
					rowStart = 0;
					rowEnd = YRES - 1;
					colStart = 0;
					colEnd = XRES - 1;
				}

				// The header is written first, so a cancelled run leaves a file holding only the
				// header.
				file_obj.WriteLine( Control.DumpWriter.BuildDumpHeader( device, channel ) ); // information

				// All samples stay in memory until the loop ends; none reach the file if the run
				// is cancelled.
				var samples = new List<Control.SensorMatrix>( count );
				for ( int index = 0; index < count; index++ )
				{
					// device.c(channel) runs, then the thread sleeps for delay ms before
					// device.E(false) is read, so each sample costs at least delay ms.
					device.c( channel );
					Thread.Sleep( delay );

					Control.SensorMatrix sample = device.E( false );
					samples.Add( sample );

					// stop thread
					if ( worker.CancellationPending )
					{
						e.Cancel = true;
						return;
					}

					// The progress text carries the 1-based sample number.
					worker.ReportProgress( ( ( index + 1 ) * 100 ) / count, ( index + 1 ).ToString() );
				}

				// Every sample is written twice: first with TouchCapabilities.Position under "#
				// CD", then with TouchCapabilities.Size under "# CS", each block ending with a
				// line break.
				file_obj.WriteLine( "# CD" );
				for ( int index = 0; index < count; index++ )
				{
					file_obj.Write( samples[index].ToDumpText( Control.TouchCapabilities.Position ) );
				}
				file_obj.WriteLine();

				file_obj.WriteLine( "# CS" );
				for ( int index = 0; index < count; index++ )
				{

					file_obj.Write( samples[index].ToDumpText( Control.TouchCapabilities.Size ) );
				}
				file_obj.WriteLine();

				worker.ReportProgress( 100 );
			}
		}
	}


	#endregion

}
