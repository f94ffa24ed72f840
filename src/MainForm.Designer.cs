using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace App.Trading
{
    public partial class MainForm : Form
    {
        private IContainer components;
        public TextBox CodeTextBox;
        public Button SearchButton;
        private Button RefreshButton;
        private Button ClearButton;
        private Button buyModeButton;
        private Button sellModeButton;
        private CheckBox ConfirmCheckBox;
        private Label statusLabel; // 新規売り可否
        private Label statusLabel2;
        private Label QuoteLabel; // 前日比
        private Label PercentLabel; // 騰落率
        private Label LongQuantityLabel;
        private Label ShortQuantityLabel;
        private Label LongAverageLabel;
        private Label ShortAverageLabel;
        private Label LongPnlLabel;
        private Label ShortPnlLabel;
        private Timer startTimer; // 受信キュー
        private Timer monitorTimer; // 発注監視・表示

        public MainForm()
        {
            InitializeComponent();
            Feed = new MessageQueue();
            LoadSettings();
            LoadRecordingSettings();
            LoadTopixCodes();
            LoadWarningFile();
            LoadOpenPositions();
            ResetBoard();
            DisableColumnSorting();
        }

        private void InitializeComponent()
        {
            components = new Container();
            startTimer = new Timer(components);
            monitorTimer = new Timer(components);
            orderGrid = new DataGridView();
            ((ISupportInitialize)orderGrid).BeginInit();
            SuspendLayout();

            // 銘柄
            CodeTextBox = new TextBox();
            CodeTextBox.Name = "CodeTextBox";
            CodeTextBox.Location = new Point(8, 8);
            CodeTextBox.Size = new Size(60, 19);
            CodeTextBox.MouseDown += OnTextBoxMouseDown;
            CodeTextBox.KeyDown += (sender, e) => { if (e.KeyCode == Keys.Enter) { TriggerSubmit(sender, e); } };
            Controls.Add(CodeTextBox);
            SearchButton = AddButton("SearchButton", "検索", 72, 6, 50);
            SearchButton.Click += OnSearchClick;
            LoadButton = AddButton("LoadButton", "手動読込", 126, 6, 70);
            LoadButton.Click += OnInstrumentLabelClick;
            RefreshButton = AddButton("RefreshButton", "再表示", 200, 6, 60);
            RefreshButton.Click += OnRefreshButtonClick;
            ClearButton = AddButton("ClearButton", "全消去", 264, 6, 60);
            ClearButton.Click += OnClearAllClick;
            AddButton("helpButton", "ヘルプ", 460, 6, 60).Click += OnHelpClick;
            AddButton("exitButton", "終了", 524, 6, 60).Click += OnExitClick;

            CodeLabel = AddLabel("CodeLabel", "", 8, 36);
            CodeLabel.Click += OnInstrumentLabelClick;
            NameLabel = AddLabel("NameLabel", "", 60, 36);
            AddLabel("currentPriceCaption", "現在値", 360, 36);
            CurrentPriceLabel = AddLabel("CurrentPriceLabel", "0", 430, 36);
            CurrentPriceLabel.Font = new Font(Font.FontFamily, 12F, FontStyle.Bold);
            CurrentPriceLabel.TextChanged += OnPriceBoxChanged;

            // 板
            orderGrid.Name = "orderGrid";
            orderGrid.Location = new Point(8, 60);
            orderGrid.Size = new Size(340, 580);
            orderGrid.ColumnCount = 5;
            orderGrid.Columns[0].HeaderText = "売注文";
            orderGrid.Columns[2].HeaderText = "値段";
            orderGrid.Columns[4].HeaderText = "買注文";
            foreach (DataGridViewColumn column in orderGrid.Columns)
            {
                column.Width = 64;
                column.ReadOnly = true;
            }
            orderGrid.RowHeadersVisible = false;
            orderGrid.AllowDrop = true;
            orderGrid.CellDoubleClick += OnGridOrderDoubleClick;
            orderGrid.CellClick += OnPriceGridCellSelect;
            orderGrid.MouseDown += OnGridMouseDown;
            orderGrid.MouseMove += OnGridMouseMove;
            orderGrid.DragEnter += OnGridDragEnter;
            orderGrid.DragDrop += OnGridDragDrop;
            Controls.Add(orderGrid);

            // 四本値など
            AddLabel("quoteCaption", "前日比", 360, 60);
            QuoteLabel = AddLabel("QuoteLabel", "-", 430, 60);
            PercentLabel = AddLabel("PercentLabel", "0", 500, 60);
            AddLabel("percentCaption", "%", 560, 60);
            AddLabel("previousCloseCaption", "前日終値", 360, 80);
            PreviousCloseLabel = AddLabel("PreviousCloseLabel", "0", 430, 80);
            AddLabel("highCaption", "高値", 360, 100);
            HighLabel = AddLabel("HighLabel", "0", 430, 100);
            AddLabel("lowCaption", "安値", 360, 120);
            LowLabel = AddLabel("LowLabel", "0", 430, 120);
            AddLabel("openCaption", "始値", 360, 140);
            OpenLabel = AddLabel("OpenLabel", "0", 430, 140);
            AddLabel("afternoonOpenCaption", "後場始値", 360, 160);
            AfternoonOpenLabel = AddLabel("AfternoonOpenLabel", "0", 430, 160);
            AddLabel("volumeCaption", "出来高", 360, 180);
            VolumeLabel = AddLabel("VolumeLabel", "0", 430, 180);
            AddLabel("unitCaption", "単位株数", 360, 200);
            UnitSharesLabel = AddLabel("UnitSharesLabel", "0", 430, 200);
            AddLabel("upperLimitCaption", "上限", 360, 220);
            UpperLimitLabel = AddLabel("UpperLimitLabel", "0", 430, 220);
            AddLabel("lowerLimitCaption", "下限", 360, 240);
            LowerLimitLabel = AddLabel("LowerLimitLabel", "0", 430, 240);
            AddLabel("shortSellCaption", "新規売", 360, 260);
            statusLabel = AddLabel("statusLabel", "可", 430, 260);
            statusLabel2 = AddLabel("statusLabel2", "(不可)", 460, 260);

            // 発注
            buyModeButton = AddButton("buyModeButton", "新規", 360, 290, 60);
            buyModeButton.Click += OnBuyModeClick;
            sellModeButton = AddButton("sellModeButton", "返済", 424, 290, 60);
            sellModeButton.Click += OnSellModeClick;
            ConfirmCheckBox = new CheckBox();
            ConfirmCheckBox.Name = "ConfirmCheckBox";
            ConfirmCheckBox.Text = "発注確認";
            ConfirmCheckBox.Location = new Point(492, 292);
            ConfirmCheckBox.AutoSize = true;
            Controls.Add(ConfirmCheckBox);
            Lot1Button = AddButton("Lot1Button", "1株", 360, 320, 44);
            Lot1Button.Click += OnLot1Click;
            Lot2Button = AddButton("Lot2Button", "2株", 406, 320, 44);
            Lot2Button.Click += OnLot2Click;
            Lot3Button = AddButton("Lot3Button", "3株", 452, 320, 44);
            Lot3Button.Click += OnLot3Click;
            Lot4Button = AddButton("Lot4Button", "4株", 498, 320, 44);
            Lot4Button.Click += OnLot4Click;
            Lot5Button = AddButton("Lot5Button", "5株", 544, 320, 44);
            Lot5Button.Click += OnLot5Click;
            AddButton("cancelBuyButton", "買注文取消", 360, 350, 110).Click += OnLongSessionStart;
            AddButton("cancelSellButton", "売注文取消", 474, 350, 110).Click += OnShortSessionStart;

            // 板固定
            FixedBoardCheckBox = new CheckBox();
            FixedBoardCheckBox.Name = "FixedBoardCheckBox";
            FixedBoardCheckBox.Text = "板固定";
            FixedBoardCheckBox.Location = new Point(360, 384);
            FixedBoardCheckBox.AutoSize = true;
            FixedBoardCheckBox.CheckedChanged += OnLinkChanged;
            Controls.Add(FixedBoardCheckBox);
            AddButton("scrollUpButton", "▲", 440, 380, 30).Click += OnScrollUpClick;
            AddButton("scrollDownButton", "▼", 474, 380, 30).Click += OnScrollDownClick;
            AddButton("bestAskButton", "最良売", 508, 380, 50).Click += ScrollToMarkedRow;
            AddButton("centerButton", "中央", 508, 406, 50).Click += OnCenterClick;

            // 建玉
            AddLabel("longCaption", "買建", 360, 440);
            LongQuantityLabel = AddLabel("LongQuantityLabel", "0", 400, 440);
            LongAverageLabel = AddLabel("LongAverageLabel", "0", 460, 440);
            LongPnlLabel = AddLabel("LongPnlLabel", "0", 530, 440);
            AddLabel("shortCaption", "売建", 360, 460);
            ShortQuantityLabel = AddLabel("ShortQuantityLabel", "0", 400, 460);
            ShortAverageLabel = AddLabel("ShortAverageLabel", "0", 460, 460);
            ShortPnlLabel = AddLabel("ShortPnlLabel", "0", 530, 460);

            AddButton("detailsButton", "詳細", 360, 500, 70).Click += OnOpenDetailsClick;
            AddButton("historyButton", "履歴", 434, 500, 70).Click += OpenSubForm;
            AddButton("optionsButton", "設定", 508, 500, 70).Click += OnOpenOptionsClick;

            startTimer.Interval = 100;
            startTimer.Tick += DrainReceiveQueue;
            monitorTimer.Interval = 500;
            monitorTimer.Tick += OnRefreshTick;
            monitorTimer.Tick += OnRefreshClick;
            monitorTimer.Tick += RefreshDisplay;
            monitorTimer.Tick += UpdateQuoteLabels;
            monitorTimer.Tick += CheckCloseTime;
            monitorTimer.Tick += CheckEntry;

            AutoScaleDimensions = new SizeF(6F, 12F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(600, 648);
            Name = "MainForm";
            Text = "板発注";
            Load += OnFormLoad;
            FormClosing += OnFormClosing;
            FormClosed += OnFormClosed;
            ((ISupportInitialize)orderGrid).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        private Label AddLabel(string name, string text, int x, int y)
        {
            Label label = new Label();
            label.Name = name;
            label.Text = text;
            label.Location = new Point(x, y);
            label.AutoSize = true;
            Controls.Add(label);
            return label;
        }

        private Button AddButton(string name, string text, int x, int y, int width)
        {
            Button button = new Button();
            button.Name = name;
            button.Text = text;
            button.Location = new Point(x, y);
            button.Size = new Size(width, 23);
            Controls.Add(button);
            return button;
        }
    }
}
