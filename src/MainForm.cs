/*
 * Keeps a per-symbol quote cache (Quotes) and the form's price labels and 20-row order ladder up
 * to date from a DDE server. Data comes in two ways. LoadFromDde pulls values on demand.
 * DrainReceiveQueue drains pushed messages from Feed and hands those for the shown symbol to
 * ApplyMessage. Each message is comma-separated text carrying a quoted code, item name and value.
 * ApplyMessage chooses a branch by item name, updates the matching cache entries, and for the
 * shown symbol refreshes labels, price limits, the fixed board and ladder rows through the
 * ApplyQuotePrice and ApplyQuoteQuantity helpers. Ladder rows 1 to 10 hold sell levels 10 down to
 * 1 and rows 11 to 20 hold buy levels 1 up to 10. Special-quote flags relabel grid headers and,
 * when an "S" flag ends, call RequeueOrders. Cumulative volume is turned into a per-message
 * difference for ProcessTradedVolume.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using NDde.Client;

namespace App.Trading
{
public partial class MainForm:System.Windows.Forms.Form{
		public double LastPrice = 0; // 前回現在値
        public double PreviousClose = 0; // 前日終値
        public int BaseQuantity = 0; // 単位株数
        /// <summary>
        /// Last text kept for each sell and buy level of the shown symbol. Each price text is
        /// passed by ref to ApplyQuotePrice, which may rewrite it, and by value to
        /// ApplyQuoteQuantity for the same level. Each quantity text is passed by ref to
        /// ApplyQuoteQuantity.
        /// </summary>
        private string AskQty8Text;
        private string AskQty7Text;
        private string AskQty6Text;
        private string AskQty5Text;
        private string AskQty4Text;
        private string AskQty3Text;
        private string AskQty2Text;
        private string AskQty1Text;
        private string AskPrice8Text;
        private string AskPrice7Text;
        private string AskPrice6Text;
        private string AskPrice5Text;
        private string AskPrice4Text;
        private string AskPrice3Text;
        private string AskPrice2Text;
        private string AskPrice1Text;
        private string BidPrice1Text;
        private string BidPrice2Text;
        private string BidPrice3Text;
        private string BidPrice4Text;
        private string BidPrice5Text;
        private string BidPrice6Text;
        private string BidPrice7Text;
        private string BidPrice8Text;
        private string BidQty1Text; // 買数量1
        private string BidQty2Text; // 買数量2
        private string BidQty3Text; // 買数量3
        private string BidQty4Text; // 買数量4
        private string BidQty5Text; // 買数量5
        private string BidQty6Text; // 買数量6
        private string BidQty7Text; // 買数量7
        private string BidQty8Text; // 買数量8
        private string UnitSharesText; // 単位株数
        private string AskQty9Text;
        private string AskQty10Text;
        private string AskPrice9Text; // 売気配値9
        private string AskPrice10Text;
        private string BidPrice9Text; // 買気配値9
        private string BidPrice10Text; // 買気配値10
        private string BidQty9Text; // 買数量9
        private string BidQty10Text; // 買数量10
        /// <summary>
        /// Cumulative volume from the latest non-zero 出来高 message. VolumePrevious keeps the total
        /// from the message before, and VolumeDelta is the difference between them.
        /// </summary>
        public long VolumeTotal = 0; // 出来高
        public long VolumePrevious = 0; // 前回出来高
        public long VolumeDelta = 0; // 出来高の差
        /// <summary>
        /// One TimeSpan per ladder level and kind, passed by ref together with the matching text
        /// field into ApplyQuotePrice or ApplyQuoteQuantity, so those helpers keep their own
        /// per-level timing state here.
        /// </summary>
        private TimeSpan AskQty10Elapsed = new TimeSpan(0);
        private TimeSpan AskQty9Elapsed = new TimeSpan(0);
        private TimeSpan AskQty8Elapsed = new TimeSpan(0);
        private TimeSpan AskQty7Elapsed = new TimeSpan(0);
        private TimeSpan AskQty6Elapsed = new TimeSpan(0);
        private TimeSpan AskQty5Elapsed = new TimeSpan(0);
        private TimeSpan AskQty4Elapsed = new TimeSpan(0);
        private TimeSpan AskQty3Elapsed = new TimeSpan(0);
        private TimeSpan AskQty2Elapsed = new TimeSpan(0);
        private TimeSpan AskQty1Elapsed = new TimeSpan(0);
        private TimeSpan AskPrice10Elapsed = new TimeSpan(0); // 売気配値10
        private TimeSpan AskPrice9Elapsed = new TimeSpan(0); // 売気配値9
        private TimeSpan AskPrice8Elapsed = new TimeSpan(0); // 売気配値8
        private TimeSpan AskPrice7Elapsed = new TimeSpan(0); // 売気配値7
        private TimeSpan AskPrice6Elapsed = new TimeSpan(0); // 売気配値6
        private TimeSpan AskPrice5Elapsed = new TimeSpan(0); // 売気配値5
        private TimeSpan AskPrice4Elapsed = new TimeSpan(0); // 売気配値4
        private TimeSpan AskPrice3Elapsed = new TimeSpan(0); // 売気配値3
        private TimeSpan AskPrice2Elapsed = new TimeSpan(0); // 売気配値2
        private TimeSpan AskPrice1Elapsed = new TimeSpan(0); // 売気配値1
        private TimeSpan BidPrice1Elapsed = new TimeSpan(0); // 買気配値1
        private TimeSpan BidPrice2Elapsed = new TimeSpan(0); // 買気配値2
        private TimeSpan BidPrice3Elapsed = new TimeSpan(0); // 買気配値3
        private TimeSpan BidPrice4Elapsed = new TimeSpan(0); // 買気配値4
        private TimeSpan BidPrice5Elapsed = new TimeSpan(0); // 買気配値5
        private TimeSpan BidPrice6Elapsed = new TimeSpan(0); // 買気配値6
        private TimeSpan BidPrice7Elapsed = new TimeSpan(0); // 買気配値7
        private TimeSpan BidPrice8Elapsed = new TimeSpan(0); // 買気配値8
        private TimeSpan BidPrice9Elapsed = new TimeSpan(0); // 買気配値9
        private TimeSpan BidPrice10Elapsed = new TimeSpan(0); // 買気配値10
        private TimeSpan BidQty1Elapsed = new TimeSpan(0); // 買数量1
        private TimeSpan BidQty2Elapsed = new TimeSpan(0); // 買数量2
        private TimeSpan BidQty3Elapsed = new TimeSpan(0); // 買数量3
        private TimeSpan BidQty4Elapsed = new TimeSpan(0); // 買数量4
        private TimeSpan BidQty5Elapsed = new TimeSpan(0); // 買数量5
        private TimeSpan BidQty6Elapsed = new TimeSpan(0); // 買数量6
        private TimeSpan BidQty7Elapsed = new TimeSpan(0); // 買数量7
        private TimeSpan BidQty8Elapsed = new TimeSpan(0); // 買数量8
        private TimeSpan BidQty9Elapsed = new TimeSpan(0); // 買数量9
        private TimeSpan BidQty10Elapsed = new TimeSpan(0); // 買数量10
        /// <summary>
        /// Re-entry guard for LoadFromDde. It is set at the start of a load and cleared only after
        /// the quote loop ends, so a second call made during a load does nothing.
        /// </summary>
        private bool IsLoading = false;
        /// <summary>
        /// Form-level special-quote flags for the shown symbol, separate from the per-entry
        /// IsSpecialSell and IsSpecialBuy in Quotes. Only the per-entry flags trigger RequeueOrders
        /// when they end.
        /// </summary>
        private bool HasSpecialSell = false;
        private bool HasSpecialBuy = false;
        /// <summary>
        /// Element 0 and element 1 of the last ComputeLimits result. They are written both by
        /// LoadFromDde and by the 前日終値 branch of ApplyMessage, so whichever ran last wins.
        /// </summary>
        private double UpperLimit = 0; 
        private double LowerLimit = 0;
        private Label CurrentPriceLabel;
        private Label VolumeLabel; // 出来高
        private Label PreviousCloseLabel; // 前日終値
        private Label HighLabel; // 高値
        private Label LowLabel; // 安値
        private Label OpenLabel; // 始値
        private Label UnitSharesLabel;
        private Label LowerLimitLabel; // 比較下値
        private Label UpperLimitLabel; // 比較上値
        private DataGridView orderGrid;
        private CheckBox FixedBoardCheckBox; // 板固定
        private Button Lot5Button; // 5株
        private Button Lot4Button; // 4株
        private Button Lot3Button; // 3株
        private Button Lot2Button; // 2株
        private Button Lot1Button; // 1株
        private Label CodeLabel;
        private Label NameLabel; // 銘柄名
        private System.Windows.Forms.Button LoadButton;
        private Label AfternoonOpenLabel; // 後場
        /// <summary>
        /// Message queue read by DrainReceiveQueue through GetCount and Dequeue. Each item is a
        /// comma-separated line whose second, third and fourth fields are quoted.
        /// </summary>
        public MessageQueue Feed;
        public double PriceChange = 0; // 前日比
        /// <summary>
        /// Per-symbol quote cache. LoadFromDde fills only fields that are still zero, while
        /// ApplyMessage overwrites fields as messages arrive, matching entries by Code.Contains.
        /// </summary>
        private List<ReportSettings> Quotes = new List<ReportSettings>();
        /// <summary>
        /// Grows by one code/name pair on every 銘柄名称 message for the shown symbol; repeated
        /// messages add repeated pairs.
        /// </summary>
        private List<SettingEntry> IssueNames = new List<SettingEntry>();
        /// <summary>
        /// Board groups identified by Name. A rebuilt group with an existing Name replaces that
        /// group's Items instead of being added again.
        /// </summary>
        private List<Group> FixedBoards = new List<Group>();
        private List<GroupItem> ActiveLevels = new List<GroupItem>();
        /// <summary>
        /// Symbol on show. DrainReceiveQueue compares it to each message's code with exact
        /// equality, and ApplyMessage uses Contains.
        /// </summary>
        private string CurrentSymbol = "";
        private DateTime SpecialBuyEndedAt = new DateTime();
        private DateTime SpecialSellEndedAt = new DateTime(); 
        public List<EventRecord> Orders = new List<EventRecord>(); // 注文
        public List<MetricRecord> Positions = new List<MetricRecord>(); // 建玉
        public List<SummaryRecord> Executions = new List<SummaryRecord>(); // 約定
        private List<CounterSample> PendingUpdates = new List<CounterSample>();
        public List<string> RecentEntries = new List<string>(); // 履歴
        private List<string> WarningSymbols = new List<string>();
        private List<PortfolioForm> OpenDetailWindows = new List<PortfolioForm>();
        private List<SubForm> SubForms = new List<SubForm>();
        private List<DdeClient> DdeClients = new List<DdeClient>();
        private string[] SpecialCodes = new string[100]; // topix100
        private int OrderCounter = 0;
        private int TradeCount = 0;
        public int DelayMs = 0; // 発注遅延(ms)
        private int DragSourceRow = 0;
        private int DragSourceColumn = 0;
        private int DropRow = 0;
        private int DropColumn = 0;
        private int BlueRow1Index = 0;
        private int BlueRow2Index = 0;
        private int BlueRow3Index = 0;
        private int BlueRow4Index = 0;
        private int BlueRow5Index = 0;
        private int BlueRow6Index = 0;
        private int BlueRow7Index = 0;
        private int BlueRow8Index = 0;
        private int BlueRow9Index = 0;
        private int BlueRow10Index = 0;
        private int PinkRow11Index = 0;
        private int PinkRow12Index = 0;
        private int PinkRow13Index = 0;
        private int PinkRow14Index = 0;
        private int PinkRow15Index = 0;
        private int PinkRow16Index = 0;
        private int PinkRow17Index = 0;
        private int PinkRow18Index = 0;
        private int PinkRow19Index = 0;
        private int PinkRow20Index = 0;
        private long OrderQuantity = 0; // 発注株数
        private double DragPrice = 0;
        private double ChangePercent = 0; // 騰落率
        private Rectangle DragBounds = Rectangle.Empty;
        private DateTime LongSessionStart = new DateTime();
        private DateTime ShortSessionStart = new DateTime();
        private bool IsBuyMode = false; // 新規
        private bool IsSellMode = false; // 返済
        private bool LongRefreshDue = false;
        private bool ShortRefreshDue = false;
        private bool DragFromSellSide = false;
        public bool ForceRecording = false; // force_recording
        public bool ForceRecording2 = false; // force_recording2
        private bool ClosingRequested = false;
        public bool OptionsOpened = false; // 設定画面
        private bool hasOpenTrade = false;
        private bool tradingStopped = false;
        private bool ignoreSession = false;
        private bool isEntered = false;
        private bool highlightEnabled = true;
        private object pendingEntry;
        /// <summary>
        /// Encoding name held for file work. DDE replies in LoadFromDde are decoded with
        /// Encoding.Default instead.
        /// </summary>
        private string FileEncodingName = "shift_jis";
        /// <summary>
        /// Built once at construction from the process's current directory, so it depends on the
        /// working directory at startup.
        /// </summary>
        private string WarningFilePath = System.IO.Directory.GetCurrentDirectory() + "\\data\\warning.txt";
        private string CodeDigit1;
        private string CodeDigit2;
        private string CodeDigit3;
        /// <summary>
        /// Fetches one symbol's values over DDE into its Quotes entry, then calls LoadSnapshot and
        /// RefreshDisplay. Only fields still at zero are requested, so a repeat call asks only for
        /// what is missing. The load button is disabled and relabelled for the duration.
        /// </summary>
        private void LoadFromDde(string symbol){
// A call made while IsLoading is true returns without doing anything.
if(this.IsLoading == false){
this.IsLoading = true;
this.LoadButton.Enabled = false;
this.LoadButton.Text = "読込中・・・";
// Only the first entry whose Code equals the symbol exactly is loaded, because of the break
// below. The DDE service is "RSS" and the topic is the symbol itself.
foreach(ReportSettings settings in this.Quotes){if(settings.Code == symbol){using(DdeClient client = new DdeClient("RSS", symbol)){
// Each request passes the item name, format 1 and a 3000 ms timeout. The reply bytes are decoded
// with Encoding.Default, stripped of NULs, put through NormalizeNumber and parsed with TryParse. A
// failed parse leaves the field at 0, so the next load asks again. Any exception goes to the empty
// catch, which keeps whatever was filled so far and still lets LoadSnapshot run.
try{client.Connect();byte[] data;string text;
// 前準備
if(settings.Name == ""){data = client.Request("銘柄名称", 1, 3000);settings.Name = Encoding.Default.GetString(data);settings.Name=settings.Name.Replace("\0", "");}
// 現在値
if(settings.CurrentPrice == 0.0){data = client.Request("現在値", 1, 3000);text = Encoding.Default.GetString(data);text=text.Replace("\0", "");double.TryParse(NormalizeNumber(text), out settings.CurrentPrice);}
// 前日比
if(settings.Change == 0.0 || settings.Change == -100000000){data = client.Request("前日比", 1, 3000);text = Encoding.Default.GetString(data);text=text.Replace("\0", "");double.TryParse(NormalizeNumber(text), out settings.Change);}
// 出来高
if(settings.Volume == 0){data = client.Request("出来高", 1, 3000);text = Encoding.Default.GetString(data);text=text.Replace("\0", "");long.TryParse(NormalizeNumber(text), out settings.Volume);}
// 高値
if(settings.High == 0.0){data = client.Request("高値", 1, 3000);text = Encoding.Default.GetString(data);text=text.Replace("\0", "");double.TryParse(NormalizeNumber(text), out settings.High);}
// 安値
if(settings.Low == 0.0){data = client.Request("安値", 1, 3000);text = Encoding.Default.GetString(data);text=text.Replace("\0", "");double.TryParse(NormalizeNumber(text), out settings.Low);}
// 始値
if(settings.OpenPrice == 0.0){data = client.Request("始値", 1, 3000);text = Encoding.Default.GetString(data);text=text.Replace("\0", "");double.TryParse(NormalizeNumber(text), out settings.OpenPrice); RefreshOrders();}
// 後場始値
if(settings.AfternoonOpenPrice == 0.0){data = client.Request("後場始値", 1, 3000);text = Encoding.Default.GetString(data);text=text.Replace("\0", "");double.TryParse(NormalizeNumber(text), out settings.AfternoonOpenPrice); RefreshOrders();}
// 単位株数
if(settings.UnitShares == 0){data = client.Request("単位株数", 1, 3000);text = Encoding.Default.GetString(data);text=text.Replace("\0", "");int.TryParse(NormalizeNumber(text), out settings.UnitShares);}
// 前日終値
if(settings.PreviousClose == 0.0){data = client.Request("前日終値", 1, 3000);text = Encoding.Default.GetString(data);text=text.Replace("\0", "");double.TryParse(NormalizeNumber(text), out settings.PreviousClose);}
// フラグ
data = client.Request("特別買気配フラグ", 1, 3000);settings.SpecialBuyFlag=Encoding.Default.GetString(data);settings.SpecialBuyFlag=settings.SpecialBuyFlag.Replace("\0", "");
// Unlike the numeric fields, both special-quote flags are requested on every load, whatever their
// cached value.
data = client.Request("特別売気配フラグ", 1, 3000);settings.SpecialSellFlag=Encoding.Default.GetString(data);settings.SpecialSellFlag=settings.SpecialSellFlag.Replace("\0", "");
// 前回取得した現在値がある場合のみ
if(settings.CurrentPrice != 0.0 && settings.Change != 0.0 && settings.Change != -100000000){
// ベース価格を取得
double[] limits = ComputeLimits(settings.CurrentPrice - settings.Change, symbol);
// ベース値を保存
this.UpperLimit = limits[0];
this.LowerLimit = limits[1];
// 売り
if(settings.AskPrice10 == 0.0){
// Sell levels are requested only while the price is below limits[0]. For example, with limits
// [1300, 700] and a price of 1300, no sell price is fetched.
if(settings.CurrentPrice < limits[0]){
data = client.Request("最良売気配値１０", 1, 3000);text = Encoding.Default.GetString(data);text=text.Replace("\0", "");double.TryParse(NormalizeNumber(text), out settings.AskPrice10);}
}
// A quantity is requested only once its level has a non-zero price. A level whose price was
// skipped, or failed to parse, therefore also leaves its quantity at 0.
if(settings.AskQuantity10 == 0){if(settings.AskPrice10 != 0.0){data = client.Request("最良売気配数量１０", 1, 3000);text = Encoding.Default.GetString(data);text=text.Replace("\0", "");int.TryParse(NormalizeNumber(text), out settings.AskQuantity10);}}
if(settings.AskPrice9 == 0.0){
if(settings.CurrentPrice < limits[0]){
data = client.Request("最良売気配値９", 1, 3000);text = Encoding.Default.GetString(data);text=text.Replace("\0", "");double.TryParse(NormalizeNumber(text), out settings.AskPrice9);}
}
if(settings.AskQuantity9 == 0){if(settings.AskPrice9 != 0.0){data = client.Request("最良売気配数量９", 1, 3000);text = Encoding.Default.GetString(data);text=text.Replace("\0", "");int.TryParse(NormalizeNumber(text), out settings.AskQuantity9);}}
if(settings.AskPrice8 == 0.0){
if(settings.CurrentPrice < limits[0]){
data = client.Request("最良売気配値８", 1, 3000);text = Encoding.Default.GetString(data);text=text.Replace("\0", "");double.TryParse(NormalizeNumber(text), out settings.AskPrice8);}
}
if(settings.AskQuantity8 == 0){if(settings.AskPrice8 != 0.0){data = client.Request("最良売気配数量８", 1, 3000);text = Encoding.Default.GetString(data);text=text.Replace("\0", "");int.TryParse(NormalizeNumber(text), out settings.AskQuantity8);}}
if(settings.AskPrice7 == 0.0){
if(settings.CurrentPrice < limits[0]){
data = client.Request("最良売気配値７", 1, 3000);text = Encoding.Default.GetString(data);text=text.Replace("\0", "");double.TryParse(NormalizeNumber(text), out settings.AskPrice7);}
}
if(settings.AskQuantity7 == 0){if(settings.AskPrice7 != 0.0){data = client.Request("最良売気配数量７", 1, 3000);text = Encoding.Default.GetString(data);text=text.Replace("\0", "");int.TryParse(NormalizeNumber(text), out settings.AskQuantity7);}}
if(settings.AskPrice6 == 0.0){
if(settings.CurrentPrice < limits[0]){
data = client.Request("最良売気配値６", 1, 3000);text = Encoding.Default.GetString(data);text=text.Replace("\0", "");double.TryParse(NormalizeNumber(text), out settings.AskPrice6);}
}
if(settings.AskQuantity6 == 0){if(settings.AskPrice6 != 0.0){data = client.Request("最良売気配数量６", 1, 3000);text = Encoding.Default.GetString(data);text=text.Replace("\0", "");int.TryParse(NormalizeNumber(text), out settings.AskQuantity6);}}
if(settings.AskPrice5 == 0.0){
if(settings.CurrentPrice < limits[0]){
data = client.Request("最良売気配値５", 1, 3000);text = Encoding.Default.GetString(data);text=text.Replace("\0", "");double.TryParse(NormalizeNumber(text), out settings.AskPrice5);}
}
if(settings.AskQuantity5 == 0){if(settings.AskPrice5 != 0.0){data = client.Request("最良売気配数量５", 1, 3000);text = Encoding.Default.GetString(data);text=text.Replace("\0", "");int.TryParse(NormalizeNumber(text), out settings.AskQuantity5);}}
if(settings.AskPrice4 == 0.0){
if(settings.CurrentPrice < limits[0]){
data = client.Request("最良売気配値４", 1, 3000);text = Encoding.Default.GetString(data);text=text.Replace("\0", "");double.TryParse(NormalizeNumber(text), out settings.AskPrice4);}
}
if(settings.AskQuantity4 == 0){if(settings.AskPrice4 != 0.0){data = client.Request("最良売気配数量４", 1, 3000);text = Encoding.Default.GetString(data);text=text.Replace("\0", "");int.TryParse(NormalizeNumber(text), out settings.AskQuantity4);}}
if(settings.AskPrice3 == 0.0){
if(settings.CurrentPrice < limits[0]){
data = client.Request("最良売気配値３", 1, 3000);text = Encoding.Default.GetString(data);text=text.Replace("\0", "");double.TryParse(NormalizeNumber(text), out settings.AskPrice3);}
}
if(settings.AskQuantity3 == 0){if(settings.AskPrice3 != 0.0){data = client.Request("最良売気配数量３", 1, 3000);text = Encoding.Default.GetString(data);text=text.Replace("\0", "");int.TryParse(NormalizeNumber(text), out settings.AskQuantity3);}}
if(settings.AskPrice2 == 0.0){
if(settings.CurrentPrice < limits[0]){
data = client.Request("最良売気配値２", 1, 3000);text = Encoding.Default.GetString(data);text=text.Replace("\0", "");double.TryParse(NormalizeNumber(text), out settings.AskPrice2);}
}
if(settings.AskQuantity2 == 0){if(settings.AskPrice2 != 0.0){data = client.Request("最良売気配数量２", 1, 3000);text = Encoding.Default.GetString(data);text=text.Replace("\0", "");int.TryParse(NormalizeNumber(text), out settings.AskQuantity2);}}
if(settings.AskPrice1 == 0.0){
if(settings.CurrentPrice < limits[0]){
data = client.Request("最良売気配値１", 1, 3000);text = Encoding.Default.GetString(data);text=text.Replace("\0", "");double.TryParse(NormalizeNumber(text), out settings.AskPrice1);}
}
if(settings.AskQuantity1 == 0){if(settings.AskPrice1 != 0.0){data = client.Request("最良売気配数量１", 1, 3000);text = Encoding.Default.GetString(data);text=text.Replace("\0", "");int.TryParse(NormalizeNumber(text), out settings.AskQuantity1);}}
// 買い
if(settings.BidPrice10 == 0.0){
// Buy levels mirror the sell side: they are requested only while the price is above limits[1], and
// each quantity only after its price is non-zero.
if(settings.CurrentPrice > limits[1]){
data = client.Request("最良買気配値１０", 1, 3000);text = Encoding.Default.GetString(data);text=text.Replace("\0", "");double.TryParse(NormalizeNumber(text), out settings.BidPrice10);}
}
if(settings.BidQuantity10 == 0){if(settings.BidPrice10 != 0.0){data = client.Request("最良買気配数量１０", 1, 3000);text = Encoding.Default.GetString(data);text=text.Replace("\0", "");int.TryParse(NormalizeNumber(text), out settings.BidQuantity10);}}
if(settings.BidPrice9 == 0.0){
if(settings.CurrentPrice > limits[1]){
data = client.Request("最良買気配値９", 1, 3000);text = Encoding.Default.GetString(data);text=text.Replace("\0", "");double.TryParse(NormalizeNumber(text), out settings.BidPrice9);}
}
if(settings.BidQuantity9 == 0){if(settings.BidPrice9 != 0.0){data = client.Request("最良買気配数量９", 1, 3000);text = Encoding.Default.GetString(data);text=text.Replace("\0", "");int.TryParse(NormalizeNumber(text), out settings.BidQuantity9);}}
if(settings.BidPrice8 == 0.0){
if(settings.CurrentPrice > limits[1]){
data = client.Request("最良買気配値８", 1, 3000);text = Encoding.Default.GetString(data);text=text.Replace("\0", "");double.TryParse(NormalizeNumber(text), out settings.BidPrice8);}
}
if(settings.BidQuantity8 == 0){if(settings.BidPrice8 != 0.0){data = client.Request("最良買気配数量８", 1, 3000);text = Encoding.Default.GetString(data);text=text.Replace("\0", "");int.TryParse(NormalizeNumber(text), out settings.BidQuantity8);}}
if(settings.BidPrice7 == 0.0){
if(settings.CurrentPrice > limits[1]){
data = client.Request("最良買気配値７", 1, 3000);text = Encoding.Default.GetString(data);text=text.Replace("\0", "");double.TryParse(NormalizeNumber(text), out settings.BidPrice7);}
}
if(settings.BidQuantity7 == 0){if(settings.BidPrice7 != 0.0){data = client.Request("最良買気配数量７", 1, 3000);text = Encoding.Default.GetString(data);text=text.Replace("\0", "");int.TryParse(NormalizeNumber(text), out settings.BidQuantity7);}}
if(settings.BidPrice6 == 0.0){
if(settings.CurrentPrice > limits[1]){
data = client.Request("最良買気配値６", 1, 3000);text = Encoding.Default.GetString(data);text=text.Replace("\0", "");double.TryParse(NormalizeNumber(text), out settings.BidPrice6);}
}
if(settings.BidQuantity6 == 0){if(settings.BidPrice6 != 0.0){data = client.Request("最良買気配数量６", 1, 3000);text = Encoding.Default.GetString(data);text=text.Replace("\0", "");int.TryParse(NormalizeNumber(text), out settings.BidQuantity6);}}
if(settings.BidPrice5 == 0.0){
if(settings.CurrentPrice > limits[1]){
data = client.Request("最良買気配値５", 1, 3000);text = Encoding.Default.GetString(data);text=text.Replace("\0", "");double.TryParse(NormalizeNumber(text), out settings.BidPrice5);}
}
if(settings.BidQuantity5 == 0){if(settings.BidPrice5 != 0.0){data = client.Request("最良買気配数量５", 1, 3000);text = Encoding.Default.GetString(data);text=text.Replace("\0", "");int.TryParse(NormalizeNumber(text), out settings.BidQuantity5);}}
if(settings.BidPrice4 == 0.0){
if(settings.CurrentPrice > limits[1]){
data = client.Request("最良買気配値４", 1, 3000);text = Encoding.Default.GetString(data);text=text.Replace("\0", "");double.TryParse(NormalizeNumber(text), out settings.BidPrice4);}
}
if(settings.BidQuantity4 == 0){if(settings.BidPrice4 != 0.0){data = client.Request("最良買気配数量４", 1, 3000);text = Encoding.Default.GetString(data);text=text.Replace("\0", "");int.TryParse(NormalizeNumber(text), out settings.BidQuantity4);}}
if(settings.BidPrice3 == 0.0){
if(settings.CurrentPrice > limits[1]){
data = client.Request("最良買気配値３", 1, 3000);text = Encoding.Default.GetString(data);text=text.Replace("\0", "");double.TryParse(NormalizeNumber(text), out settings.BidPrice3);}
}
if(settings.BidQuantity3 == 0){if(settings.BidPrice3 != 0.0){data = client.Request("最良買気配数量３", 1, 3000);text = Encoding.Default.GetString(data);text=text.Replace("\0", "");int.TryParse(NormalizeNumber(text), out settings.BidQuantity3);}}
if(settings.BidPrice2 == 0.0){
if(settings.CurrentPrice > limits[1]){
data = client.Request("最良買気配値２", 1, 3000);text = Encoding.Default.GetString(data);text=text.Replace("\0", "");double.TryParse(NormalizeNumber(text), out settings.BidPrice2);}
}
if(settings.BidQuantity2 == 0){if(settings.BidPrice2 != 0.0){data = client.Request("最良買気配数量２", 1, 3000);text = Encoding.Default.GetString(data);text=text.Replace("\0", "");int.TryParse(NormalizeNumber(text), out settings.BidQuantity2);}}
if(settings.BidPrice1 == 0.0){
if(settings.CurrentPrice > limits[1]){
data = client.Request("最良買気配値１", 1, 3000);text = Encoding.Default.GetString(data);text=text.Replace("\0", "");double.TryParse(NormalizeNumber(text), out settings.BidPrice1);}
}
if(settings.BidQuantity1 == 0){if(settings.BidPrice1 != 0.0){data = client.Request("最良買気配数量１", 1, 3000);text = Encoding.Default.GetString(data);text=text.Replace("\0", "");int.TryParse(NormalizeNumber(text), out settings.BidQuantity1);}}
}
}
catch{}
}

// Runs after the using block has disposed the DDE client, including when the try block stopped
// early on an exception.
LoadSnapshot(symbol);
RefreshDisplay();
// Stops at the first entry whose Code equals the symbol, so a duplicate entry is never loaded.
break;
}}

// The guard and the button are reset even when no entry matched and nothing was fetched.
this.IsLoading = false;
this.LoadButton.Enabled = true;
this.LoadButton.Text = "手動読込";
} 
}private void DrainReceiveQueue(object sender , EventArgs e){

// Empties the whole queue on each call. Messages for symbols other than CurrentSymbol are dequeued
// and dropped.
while(Feed.GetCount()>0){
string message = Feed.Dequeue();
string[] fields = message.Split(',');
// Splitting on the quote character puts the unquoted text at index 1. For example, the line
// t,"1234","高値","500" gives fields[1] = "1234" with quotes, and splitting that gives ["", "1234",
// ""], so the code is 1234.
string[] codeParts = fields[1].Split('"');

// Exact equality here means ApplyMessage, though it matches with Contains, only sees messages for
// the shown symbol when they come through this drain.
if(CurrentSymbol == codeParts[1]){
ApplyMessage(message);
}
}

}public void ApplyMessage(string message){
// Fields 1, 2 and 3 are the quoted code, item name and value, unwrapped the same way as in
// DrainReceiveQueue. A message with fewer than four fields, or without quotes, throws an index
// exception here.
string[] fields = message.Split(',');
string[] codeParts = fields[1].Split('"');
string[] itemParts = fields[2].Split('"');
string[] valueParts = fields[3].Split('"');
string code = codeParts[1];

// Tick messages fall through with no effect.
if(itemParts[1] == "現在値ティック"){

}else{
if(itemParts[1] =="銘柄コード"){
CodeLabel.Text = valueParts[1];
}else
if(itemParts[1] == "銘柄名称"){
// Entries are matched with Contains rather than equality, so a code that appears inside another
// Code also matches that entry.
foreach(ReportSettings settings in this.Quotes){if(settings.Code.Contains(code)){settings.Name = valueParts[1];}}
// Every entry containing the code takes the name, with no break. The label, history and IssueNames
// change only when CurrentSymbol contains the code.
if(CurrentSymbol.Contains(code)){SettingEntry issueName = new SettingEntry(code, valueParts[1]);this.IssueNames.Add(issueName);NameLabel.Text = valueParts[1];RefreshHistory();}
}else
if(itemParts[1] == "前日終値"){
foreach(ReportSettings settings in this.Quotes){
if(settings.Code.Contains(code)){
// TryParse writes straight into the PreviousClose field, so an unparsable value sets it to 0. That
// zero then skips the limit update below. Only the first matching entry is updated.
double.TryParse(NormalizeNumber(valueParts[1]), out this.PreviousClose);settings.PreviousClose = this.PreviousClose;PreviousCloseLabel.Text=this.PreviousClose.ToString();
// Until a 現在値 message has set LastPrice, the price label shows the previous close.
if(LastPrice == 0.0){CurrentPriceLabel.Text=this.PreviousClose.ToString();}
break;
}
}
if(CurrentSymbol.Contains(code)){
if(PreviousClose != 0.0){
double[] limits = ComputeLimits(PreviousClose, code);
UpperLimit = limits[0];
LowerLimit = limits[1];
UpperLimitLabel.Text = limits[0].ToString();
LowerLimitLabel.Text = limits[1].ToString();
}
if(FixedBoardCheckBox.Checked == true){
if(PreviousClose != 0.0){
// ベース値を保存
double[] compareLimits = ComputeLimits(PreviousClose, CodeLabel.Text.ToString());
UpperLimit = compareLimits[0];
LowerLimit = compareLimits[1];
// With 板固定 on, a board group is built between the two limits for the code shown in
// CodeLabel.
Group group = BuildBoard(compareLimits[0], compareLimits[1], CodeLabel.Text.ToString());
// Groups are compared by Name to decide whether this one is already registered; a registered
// group takes the new rows.
bool notFound = true;
// Linear search by Name. When a match is found its Items are replaced in place, so any other
// holder of that Group object sees the new rows.
foreach(Group existing in FixedBoards){
if(existing.Name == group.Name){
notFound = false;
existing.Items = group.Items;
break;
}
}
if(notFound == true){
FixedBoards.Add(group);
}
// Whatever group was built becomes the active level set, whether or not it was added to
// FixedBoards.
ActiveLevels = group.Items;
}
}
}
}else
if(itemParts[1] == "現在値"){
foreach(ReportSettings settings in this.Quotes){
if(settings.Code.Contains(code)){
// Every entry containing the code gets the price, with no break. If none matches, LastPrice keeps
// its old value.
double.TryParse(NormalizeNumber(valueParts[1]), out LastPrice);settings.CurrentPrice = LastPrice;
}
}
// These three calls run for every 現在値 message, with no CurrentSymbol check, and after LastPrice
// has been written, so each sees the new price in that field.
ApplyQuote(valueParts,code);ProcessTimedOrders();ApplyPriceRow(valueParts, code);
}else
if(itemParts[1] == "前日比"){
// Only the first matching entry is updated. An unparsable value sets PriceChange and that entry's
// Change to 0.
foreach(ReportSettings settings in this.Quotes){if(settings.Code.Contains(code)){double.TryParse(NormalizeNumber(valueParts[1]), out PriceChange);settings.Change=PriceChange;break;}}}else
if(itemParts[1] =="出来高"){
foreach(ReportSettings settings in this.Quotes){if(settings.Code.Contains(code)){
string volumeText = NormalizeNumber(valueParts[1]);
// The loop breaks only after a non-empty, non-"0" value has been stored. With a "0" or empty value
// it walks every entry and updates none.
if(volumeText != "0" && volumeText!="" && volumeText != null){
long.TryParse(volumeText, out this.VolumeTotal);
settings.Volume=this.VolumeTotal;
break;
}
}}
// The label always shows the normalized value, but a "0" or empty value does not touch
// VolumePrevious, so the next difference is measured from the last non-zero total. For example,
// totals of 12000 and then 12500 give ProcessTradedVolume(500). The first non-zero message after
// start passes the whole total, because VolumePrevious begins at 0.
if(CurrentSymbol.Contains(code)){
string volume = NormalizeNumber(valueParts[1]);
VolumeLabel.Text=volume;
if(volume != "0" && volume!="" && volume != null){
long.TryParse(volume, out this.VolumeTotal);
this.VolumeDelta = this.VolumeTotal - this.VolumePrevious;
this.VolumePrevious = this.VolumeTotal;
ProcessTradedVolume(this.VolumeDelta);
}
}

}else
if(itemParts[1]=="売買代金"){
}else
if(itemParts[1] == "高値"){
// High is parsed into the first matching entry, but the label shows the normalized text itself,
// not the parsed number.
foreach(ReportSettings settings in this.Quotes){if(settings.Code.Contains(code)){double price;double.TryParse(NormalizeNumber(valueParts[1]), out price);settings.High=price;break;}}
if(CurrentSymbol.Contains(code)){HighLabel.Text = NormalizeNumber(valueParts[1]);}
}else
if(itemParts[1] == "安値"){
// Same handling as 高値: the first matching entry gets the parsed low, and the shown symbol's label
// gets the text.
foreach(ReportSettings settings in this.Quotes){if(settings.Code.Contains(code)){double price;double.TryParse(NormalizeNumber(valueParts[1]), out price);settings.Low=price;break;}}
if(CurrentSymbol.Contains(code)){LowLabel.Text = NormalizeNumber(valueParts[1]);}
// 売気配数量10
}else
if(itemParts[1] =="最良売気配数量１０"){
// Sell-side quantities use column index 1 and false for the side flag. Level 10 maps to row 1 and
// level 1 to row 10, each with its own string tag. The level's price text goes by value and its
// quantity text and timer by ref.
ApplyQuoteQuantity(itemParts, code, valueParts, 1, 1, "m20", false, this.AskPrice10Text, ref this.AskQty10Text, ref this.AskQty10Elapsed);
// 売気配数量9
}else
if(itemParts[1]=="最良売気配数量９"){
ApplyQuoteQuantity(itemParts, code, valueParts, 1, 2, "m10", false, this.AskPrice9Text, ref this.AskQty9Text, ref this.AskQty9Elapsed);
// 売気配数量8
}else
if(itemParts[1]=="最良売気配数量８"){
ApplyQuoteQuantity(itemParts, code, valueParts, 1, 3, "00", false, this.AskPrice8Text, ref this.AskQty8Text, ref this.AskQty8Elapsed);
// 売気配数量7
}else
if(itemParts[1]=="最良売気配数量７"){
ApplyQuoteQuantity(itemParts, code, valueParts, 1, 4, "10", false, this.AskPrice7Text, ref this.AskQty7Text, ref this.AskQty7Elapsed);
// 売気配数量6
}else
if(itemParts[1]=="最良売気配数量６"){
ApplyQuoteQuantity(itemParts, code, valueParts, 1, 5, "20", false, this.AskPrice6Text, ref this.AskQty6Text, ref this.AskQty6Elapsed);
// 売気配数量5
}else
if(itemParts[1]=="最良売気配数量５"){
ApplyQuoteQuantity(itemParts, code, valueParts, 1, 6, "30", false, this.AskPrice5Text, ref this.AskQty5Text, ref this.AskQty5Elapsed);
// 売気配数量4
}else
if(itemParts[1]=="最良売気配数量４"){
ApplyQuoteQuantity(itemParts, code, valueParts, 1, 7, "40", false, this.AskPrice4Text, ref this.AskQty4Text, ref this.AskQty4Elapsed);
// 売気配数量3
}else
if(itemParts[1]=="最良売気配数量３"){
ApplyQuoteQuantity(itemParts, code, valueParts, 1, 8, "50", false, this.AskPrice3Text, ref this.AskQty3Text, ref this.AskQty3Elapsed);
// 売気配数量2
}else
if(itemParts[1]=="最良売気配数量２"){
ApplyQuoteQuantity(itemParts, code, valueParts, 1, 9, "60", false, this.AskPrice2Text, ref this.AskQty2Text, ref this.AskQty2Elapsed);
// 売気配数量1
}else
if(itemParts[1]=="最良売気配数量１"){
ApplyQuoteQuantity(itemParts, code, valueParts, 1, 10, "70", false, this.AskPrice1Text, ref this.AskQty1Text, ref this.AskQty1Elapsed);
// 売特別売気配
}else
if(itemParts[1] == "特別売気配フラグ"){
foreach(ReportSettings settings in this.Quotes){if(settings.Code.Contains(code)){
// The stored flag is the normalized text. The "S" test below also strips NULs from it before
// comparing.
settings.SpecialSellFlag = NormalizeNumber(valueParts[1]);
// "S" marks a special sell quote. When a non-"S" flag arrives after "S", SpecialSellEndedAt records when
// the quote ended and RequeueOrders runs, as on the buy side.
if(NormalizeNumber(valueParts[1]).Replace("\0","") == "S"){settings.IsSpecialSell = true;break;}
else{if(settings.IsSpecialSell == true){settings.SpecialSellEndedAt = System.DateTime.Now;RequeueOrders();}settings.IsSpecialSell = false;break;}
}}

// This form-level handling only relabels column 1's header and sets SpecialSellEndedAt. It does
// not call RequeueOrders, which the per-entry branch above already does on the same transition.
if(CurrentSymbol.Contains(code)){
if(NormalizeNumber(valueParts[1]).Replace("\0","") == "S"){
orderGrid.Columns[1].HeaderText = "特売り";
orderGrid.Columns[1].HeaderCell.Style.ForeColor = System.Drawing.Color.Red;
HasSpecialSell = true;
}
else{
orderGrid.Columns[1].HeaderText = "";orderGrid.Columns[1].HeaderCell.Style.ForeColor = System.Drawing.Color.Black;
if(HasSpecialSell == true){SpecialSellEndedAt = System.DateTime.Now;}
HasSpecialSell = false;
}
}
// 売値10
}else
if(itemParts[1] =="最良売気配値１０"){
// Sell prices fill rows 1 to 10 from level 10 down to level 1, so the best sell price sits in row
// 10, next to the best buy price in row 11.
ApplyQuotePrice(itemParts, code, valueParts, 1, ref this.AskPrice10Text, ref this.AskPrice10Elapsed);
// 売値9
}else
if(itemParts[1] =="最良売気配値９"){
ApplyQuotePrice(itemParts, code, valueParts, 2, ref this.AskPrice9Text, ref this.AskPrice9Elapsed);
}else
if(itemParts[1] =="最良売気配値８"){
ApplyQuotePrice(itemParts, code, valueParts, 3, ref this.AskPrice8Text, ref this.AskPrice8Elapsed);
}else
if(itemParts[1] =="最良売気配値７"){
ApplyQuotePrice(itemParts, code, valueParts, 4, ref this.AskPrice7Text, ref this.AskPrice7Elapsed);
}else
if(itemParts[1] =="最良売気配値６"){
ApplyQuotePrice(itemParts, code, valueParts, 5, ref this.AskPrice6Text, ref this.AskPrice6Elapsed);
}else
if(itemParts[1] =="最良売気配値５"){
ApplyQuotePrice(itemParts, code, valueParts, 6, ref this.AskPrice5Text, ref this.AskPrice5Elapsed);
}else
if(itemParts[1] =="最良売気配値４"){
ApplyQuotePrice(itemParts, code, valueParts, 7, ref this.AskPrice4Text, ref this.AskPrice4Elapsed);
}else
if(itemParts[1] =="最良売気配値３"){
ApplyQuotePrice(itemParts, code, valueParts, 8, ref this.AskPrice3Text, ref this.AskPrice3Elapsed);
}else
if(itemParts[1] =="最良売気配値２"){
ApplyQuotePrice(itemParts, code, valueParts, 9, ref this.AskPrice2Text, ref this.AskPrice2Elapsed);
}else
if(itemParts[1] =="最良売気配値１"){
// The best sell price also goes through ApplyQuote, like a 現在値 message, after its row has been
// updated.
ApplyQuotePrice(itemParts, code, valueParts, 10, ref this.AskPrice1Text, ref this.AskPrice1Elapsed);ApplyQuote(valueParts, code);
}else

if(itemParts[1] =="最良買気配値１"){
// The best buy price, in row 11, likewise runs ApplyQuote after its row update. Deeper buy levels
// 2 to 10 only update rows 12 to 20.
ApplyQuotePrice(itemParts, code, valueParts, 11, ref this.BidPrice1Text, ref this.BidPrice1Elapsed);ApplyQuote(valueParts, code);
}else
if(itemParts[1] =="最良買気配値２"){
ApplyQuotePrice(itemParts, code, valueParts, 12, ref this.BidPrice2Text, ref this.BidPrice2Elapsed);
}else
if(itemParts[1] =="最良買気配値３"){
ApplyQuotePrice(itemParts, code, valueParts, 13, ref this.BidPrice3Text, ref this.BidPrice3Elapsed);
}else
if(itemParts[1] =="最良買気配値４"){
ApplyQuotePrice(itemParts, code, valueParts, 14, ref this.BidPrice4Text, ref this.BidPrice4Elapsed);
}else
if(itemParts[1] =="最良買気配値５"){
ApplyQuotePrice(itemParts, code, valueParts, 15, ref this.BidPrice5Text, ref this.BidPrice5Elapsed);
}else
if(itemParts[1] =="最良買気配値６"){
ApplyQuotePrice(itemParts, code, valueParts, 16, ref this.BidPrice6Text, ref this.BidPrice6Elapsed);
}else
if(itemParts[1] =="最良買気配値７"){
ApplyQuotePrice(itemParts, code, valueParts, 17, ref this.BidPrice7Text, ref this.BidPrice7Elapsed);
}else
if(itemParts[1] =="最良買気配値８"){
ApplyQuotePrice(itemParts, code, valueParts, 18, ref this.BidPrice8Text, ref this.BidPrice8Elapsed);
}else
if(itemParts[1] =="最良買気配値９"){
ApplyQuotePrice(itemParts, code, valueParts, 19, ref this.BidPrice9Text, ref this.BidPrice9Elapsed);
}else
if(itemParts[1] =="最良買気配値１０"){
ApplyQuotePrice(itemParts, code, valueParts, 20, ref this.BidPrice10Text, ref this.BidPrice10Elapsed);
}else
if(itemParts[1] =="特別買気配フラグ"){
// Mirrors the special-sell branch. The first matching entry stores the flag, and an end of "S"
// records SpecialBuyEndedAt and calls RequeueOrders before IsSpecialBuy is cleared.
foreach(ReportSettings settings in this.Quotes){if(settings.Code.Contains(code)){
settings.SpecialBuyFlag = NormalizeNumber(valueParts[1]);
if(NormalizeNumber(valueParts[1]).Replace("\0","") == "S"){settings.IsSpecialBuy = true;break;}
else{if(settings.IsSpecialBuy == true){settings.SpecialBuyEndedAt = System.DateTime.Now;
RequeueOrders();
}settings.IsSpecialBuy = false;break;}
}}
// For the shown symbol, column 3's header shows 特買い in red while the flag is "S". Otherwise it is
// blanked and set back to black, and SpecialBuyEndedAt is set only when the flag was previously
// on.
if(CurrentSymbol.Contains(code)){
if(NormalizeNumber(valueParts[1]).Replace("\0","") == "S"){
orderGrid.Columns[3].HeaderText = "特買い";orderGrid.Columns[3].HeaderCell.Style.ForeColor = System.Drawing.Color.Red;
HasSpecialBuy = true;
}
else{
orderGrid.Columns[3].HeaderText = "";orderGrid.Columns[3].HeaderCell.Style.ForeColor = System.Drawing.Color.Black;
if(HasSpecialBuy == true){SpecialBuyEndedAt = System.DateTime.Now;}
HasSpecialBuy = false;
}
}

}else
if(itemParts[1] =="最良買気配数量１"){
// Buy-side quantities use column index 3 and true for the side flag. Level 1 maps to row 11
// through level 10 at row 20, each with its own string tag.
ApplyQuoteQuantity(itemParts, code, valueParts, 3, 11, "82", true, this.BidPrice1Text, ref this.BidQty1Text, ref this.BidQty1Elapsed);
}else
if(itemParts[1] =="最良買気配数量２"){
ApplyQuoteQuantity(itemParts, code, valueParts, 3, 12, "92", true, this.BidPrice2Text, ref this.BidQty2Text, ref this.BidQty2Elapsed);
}else
if(itemParts[1] =="最良買気配数量３"){
ApplyQuoteQuantity(itemParts, code, valueParts, 3, 13, "102", true, this.BidPrice3Text, ref this.BidQty3Text, ref this.BidQty3Elapsed);
}else
if(itemParts[1] =="最良買気配数量４"){
ApplyQuoteQuantity(itemParts, code, valueParts, 3, 14, "112", true, this.BidPrice4Text, ref this.BidQty4Text, ref this.BidQty4Elapsed);
}else
if(itemParts[1] =="最良買気配数量５"){
ApplyQuoteQuantity(itemParts, code, valueParts, 3, 15, "122", true, this.BidPrice5Text, ref this.BidQty5Text, ref this.BidQty5Elapsed);
}else
if(itemParts[1] =="最良買気配数量６"){
ApplyQuoteQuantity(itemParts, code, valueParts, 3, 16, "132", true, this.BidPrice6Text, ref this.BidQty6Text, ref this.BidQty6Elapsed);
}else
if(itemParts[1] =="最良買気配数量７"){
ApplyQuoteQuantity(itemParts, code, valueParts, 3, 17, "142", true, this.BidPrice7Text, ref this.BidQty7Text, ref this.BidQty7Elapsed);
}else
if(itemParts[1] =="最良買気配数量８"){
ApplyQuoteQuantity(itemParts, code, valueParts, 3, 18, "152", true, this.BidPrice8Text, ref this.BidQty8Text, ref this.BidQty8Elapsed);
}else
if(itemParts[1] =="最良買気配数量９"){
ApplyQuoteQuantity(itemParts, code, valueParts, 3, 19, "162", true, this.BidPrice9Text, ref this.BidQty9Text, ref this.BidQty9Elapsed);
}else
if(itemParts[1] =="最良買気配数量１０"){
ApplyQuoteQuantity(itemParts, code, valueParts, 3, 20, "172", true, this.BidPrice10Text, ref this.BidQty10Text, ref this.BidQty10Elapsed);
// 単位株数
}else
if(itemParts[1] =="単位株数"){
// An unparsable unit is stored as 0 in the first matching entry.
foreach(ReportSettings settings in this.Quotes){if(settings.Code.Contains(code)){int unitShares;int.TryParse(NormalizeNumber(valueParts[1]), out unitShares);settings.UnitShares=unitShares;break;}}
// The lot buttons are relabelled only for a non-empty value. For example, a unit of 100 gives
// 100株, 200株, 300株, 400株 and 500株. BaseQuantity is set before UpdateQuantity runs, so it works
// with the new unit.
if(CurrentSymbol.Contains(code)){this.UnitSharesText = NormalizeNumber(valueParts[1]);if(this.UnitSharesText != ""){
int.TryParse(NormalizeNumber(this.UnitSharesText), out this.BaseQuantity);UnitSharesLabel.Text=this.BaseQuantity.ToString();Lot1Button.Text = this.BaseQuantity+"株";Lot2Button.Text=(this.BaseQuantity*2)+"株";Lot3Button.Text=(this.BaseQuantity*3)+"株";Lot4Button.Text=(this.BaseQuantity*4)+"株";
Lot5Button.Text=(this.BaseQuantity*5)+"株";UpdateQuantity();
}}
}else
if(itemParts[1] == "始値"){
// Opening price goes into the first matching entry, and the shown symbol's label gets the
// normalized text.
foreach(ReportSettings settings in this.Quotes){if(settings.Code.Contains(code)){double price;double.TryParse(NormalizeNumber(valueParts[1]), out price);settings.OpenPrice=price;break;}}
if(CurrentSymbol.Contains(code)){OpenLabel.Text = NormalizeNumber(valueParts[1]);}
}else
if(itemParts[1] == "後場始値"){
// The afternoon opening price is handled the same way as 始値, using its own field and label.
foreach(ReportSettings settings in this.Quotes){if(settings.Code.Contains(code)){double price;double.TryParse(NormalizeNumber(valueParts[1]), out price);settings.AfternoonOpenPrice=price;break;}}
if(CurrentSymbol.Contains(code)){AfternoonOpenLabel.Text = NormalizeNumber(valueParts[1]);}
}
}
}}
}
