/*
 * Holds the state of the monitoring main window: channel views, test and threshold controls,
 * sensor arrays, socket connection fields, timers, message queues, status-bar labels and the
 * layout controls of its tabs. Nearly all members are field declarations, so their values come
 * from whichever code assigns them; until then each reference is null, each bool false and each
 * number zero. The public and internal fields can be read and written by other types in the
 * assembly, such as the socket client, connection flag and status labels. The only behaviour is
 * NextSequence, which hands out increasing numbers from one private counter.
 */
using Firmware;
using C;
using App.Merging;
using DeltaTest.Controls;
using Configuration;
using ConfigFiles;
using K;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SocketClient;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Net.Sockets;
using System.Runtime;
using System.Threading;
using System.Windows.Forms;

namespace App.Monitor
{
	internal partial class MainForm : Form, IHostListener
	{
		/// <summary>
		/// Backing counter for NextSequence; as an int field it starts at 0, so the first number
		/// issued is 1.
		/// </summary>
		private int Sequence;

		/// <summary>
		/// The channel views are separate fields rather than an array, so code that walks every
		/// channel has to name each one, including ChannelNine and ChannelTen further down.
		/// </summary>
		private ChannelView ChannelOne;

		private ChannelView ChannelTwo;

		private ChannelView ChannelThree;

		private ChannelView ChannelFour;

		private ChannelView ChannelFive;

		private ChannelView ChannelSix;

		private ChannelView ChannelSeven;

		private ChannelView ChannelEight;

		private ThirdPartyTestItem Device;

		private ThresholdCsvsControl SensorA;

		private ThresholdCsvsControl SensorB;

		private AlarmModel Alarm;

		private TrendSeries TrendView;

		private ReadingSeries Readings;

		private StatusRecord LastStatus;

		private CaptionedTextBox CurrentValue;

		private PinTestItem ActiveConfig;

		private ChargeTimeShortTestControl LastScan;

		private Profile PrimaryProfile;

		private Profile SecondaryProfile;

		private Schedule Timetable;

		private L2LTestControl HighLimit;

		private L2LTestControl LowLimit;

		private SinglePointTestPanel ExportTool;

		private SmallAreaUniformControl AddressMap;

		private ReadingFilter ReadingFilterView;

		private BarcodeControl CurrentBatch;

		private ShowImageControl BatchQueue;

		private DumpImageControl LastPacket;

		private Sampler Sampling;

		private Frame CurrentFrame;

		private DeltaTestControl Uplink;

		private DeltaTest.Controls.Cursor ReadCursor;

		private Marker SelectionMarker;

		/// <summary>
		/// The four Sensor arrays are independent references; nothing here keeps SensorsOnline,
		/// SensorsOffline and SensorsPending as subsets of SensorList.
		/// </summary>
		private Sensor[] SensorList;

		private Sensor[] SensorsOnline;

		private Sensor[] SensorsOffline;

		private Sensor[] SensorsPending;

		private Logger EventLog;

		/// <summary>
		/// Public, so code outside the form can replace or read the socket client directly.
		/// </summary>
		public FormSocketClient Client;

		public string Endpoint;

		private string ActiveEndpoint;

		/// <summary>
		/// Internal and unguarded; it reads false until some code sets it.
		/// </summary>
		internal bool Connected;

		internal FrameImage ActiveSession;

		private PathTextBox Configuration;

		internal DeviceLink Link;

		private IControlHost Carrier;

		private DeviceHandle Wire;

		private bool IsRunning;

		internal string StatusText;

		/// <summary>
		/// Each Stopwatch measures only while running, so elapsed values stay at zero unless Start
		/// is called.
		/// </summary>
		private Stopwatch ElapsedTimer;

		private Stopwatch IdleTimer;

		private int RetryCount;

		internal int ErrorCount;

		private string LastMessage;

		private string LastWarning;

		private string LastError;

		private string SerialNumber;

		private string FirmwareVersion;

		private float ScaleFactor;

		private bool AutoScroll;

		private bool ShowHidden;

		private bool Verbose;

		private bool Dirty;

		private string Caption;

		private string Prefix;

		private string Suffix;

		private CaptionedTextBox[] ValueCells;

		private CaptionedTextBox[] ChannelValues;

		private CaptionedTextBox[] AlarmValues;

		private CaptionedTextBox[] TrendValues;

		private CaptionedTextBox[] ArchiveValues;

		/// <summary>
		/// Queue gives first-in, first-out order, so handles come out in the order they were
		/// enqueued.
		/// </summary>
		private Queue<IntPtr> PendingHandles;

		/// <summary>
		/// Messages likewise leave in arrival order; Dequeue on an empty Queue throws
		/// InvalidOperationException, so callers should check Count first.
		/// </summary>
		private Queue<string> PendingMessages;

		/// <summary>
		/// A BackgroundWorker runs its DoWork handler on a thread-pool thread, so that handler must
		/// not touch the form's controls directly.
		/// </summary>
		private BackgroundWorker Worker;

		private StateMachine Machine;

		private Timeline Track;

		private int TotalCount;

		private OsdWindow Overlay;

		public Reporter ReportSink;

		public Poller ActivePoller;

		private string Title;

		private string Unit;

		private string Description;

		private string Source;

		private string Target;

		private string Mode;

		private bool IsEnabled;

		private TestConfig CalibrationState;

		private string Filename;

		private string OutputPath;

		private int Progress;

		private Theme ActiveTheme;

		/// <summary>
		/// Container field for components; it is null until assigned.
		/// </summary>
		private IContainer Components;

		private StatusStrip StatusBar;

		internal ToolStripStatusLabel StatusMessage;

		private ToolStripStatusLabel StatusRate;

		internal ToolStripStatusLabel StatusTime;

		private ToolStripStatusLabel StatusCount;

		private ErrorProvider Errors;

		private ComboBox PortSelector;

		private CheckBox AutoConnectBox;

		private PathTextBox ProfileSource;

		private Button ConnectButton;

		private Panel ToolPanel;

		private TextBox HostBox;

		private Label HostLabel;

		private IniButton LookupTable;

		internal Indicator IndicatorLeft;

		private Label IndicatorLabel;

		internal Indicator IndicatorRight;

		private Label RightLabel;

		private TabControl Tabs;

		private TabPage GeneralTab;

		private TextBox NameBox;

		private Label NameLabel;

		private CheckBox EnableOption;

		private CheckBox LoggingOption;

		private CheckBox AlertOption;

		private CheckBox ReportOption;

		private CheckBox ExportOption;

		internal CheckBox DebugOption;

		private ComboBox IntervalBox;

		private Label IntervalLabel;

		private TextBox TimeoutBox;

		private CheckBox RetryOption;

		private Label TimeoutLabel;

		private TextBox PortBox;

		private ComboBox BaudBox;

		private Label BaudLabel;

		private CheckBox ParityOption;

		private TableLayoutPanel MainLayout;

		private TableLayoutPanel SideLayout;

		private Label ParityLabel;

		private CheckBox FlowOption;

		private TabPage AdvancedTab;

		private TabPage LogTab;

		private ChannelView ChannelNine;

		private TableLayoutPanel LogLayout;

		private TableLayoutPanel FilterLayout;

		private TableLayoutPanel ButtonLayout;

		private Label FilterLabel;

		private ComboBox FilterLevelBox;

		private ComboBox FilterSourceBox;

		private ComboBox FilterTargetBox;

		private ComboBox FilterModeBox;

		private ToolTip Hints;

		private IniButton ColumnLookup;

		private TestConditionControl JobScheduler;

		private CheckBox AutoScrollOption;

		private TableLayoutPanel BottomLayout;

		private Panel SplitPanel;

		private SplitContainer Splitter;

		private TableLayoutPanel DetailLayout;

		private RichTextBox DetailText;

		private RichTextBox RawText;

		private Panel GridPanel;

		private TableLayoutPanel GridLayout;

		private DataGridView Grid;

		private TableLayoutPanel ToolbarLayout;

		private TableLayoutPanel StatusLayout;

		private ChannelView ChannelTen;

		private Gauge ProgressGauge;

		private TableLayoutPanel SearchLayout;

		private Label SearchLabel;

		private Button SearchButton;

		private ComboBox SearchBox;

		private TableLayoutPanel ActionLayout;

		private TextBox CommandBox;

		internal Button RunButton;

		private IniButton CommandLookup;

		private TableLayoutPanel OptionsLayout;

		private TableLayoutPanel ExtrasLayout;

		internal CheckBox VerboseOption;

		private CheckBox QuietOption;

		private TableLayoutPanel FooterLayout;

		private Label FooterLabel;

		/// <summary>
		/// Column objects for Grid; cells are addressed by these columns or their names.
		/// </summary>
		private DataGridViewTextBoxColumn TimeColumn;

		private DataGridViewTextBoxColumn ValueColumn;

		private ValueFormatter ValueFormat;

		private Button ApplyButton;

		private Label ApplyLabel;

		internal Indicator IndicatorBottom;

		private GroupBox ConnectionGroup;

		private TableLayoutPanel ConnectionLayout;

		private TableLayoutPanel ConnectionDetails;

		private GroupBox ScheduleGroup;

		private TableLayoutPanel ScheduleLayout;

		private GroupBox ExportGroup;

		private TableLayoutPanel ExportLayout;

		private TableLayoutPanel ExportDetails;

		private TableLayoutPanel AlertLayout;

		private TableLayoutPanel AlertDetails;

		private Settings CurrentSettings;

		private bool IsLoading;

		private bool IsSaving;

		public bool ShowAdvanced;

		public bool ShowDiagnostics;

		private Layout CurrentLayout;

		private string UserName;

		private string Notes;

		private string Comment;

		/// <summary>
		/// Zero until assigned, so a retry loop bounded by this value would run no retries.
		/// </summary>
		private int MaxRetries;

		/// <summary>
		/// Returns the next value of a per-form counter: 1, 2, 3 and so on on successive calls,
		/// starting fresh for each MainForm instance.
		/// </summary>
		private int NextSequence()
		{
			// Incrementing before returning means the value handed out is never the starting 0;
			// after int.MaxValue the default unchecked arithmetic wraps to int.MinValue instead of
			// throwing.
			this.Sequence++;
			// Returns the field after the increment, so this call and the next two give, for
			// example, 5, 6 and 7 when the counter held 4.
			return this.Sequence;
		}
	}
}
