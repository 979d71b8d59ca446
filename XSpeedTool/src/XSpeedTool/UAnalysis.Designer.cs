namespace XSpeedTool
{
    partial class UAnalysis
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea1 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            this.picTool = new System.Windows.Forms.PictureBox();
            this.lblTitle = new System.Windows.Forms.Label();
            this.lblDataAcquisition = new System.Windows.Forms.Label();
            this.ucboCapture = new TallaLin.BaseUserControls.UComboBox();
            this.lblStart = new System.Windows.Forms.Label();
            this.utxtStart = new TallaLin.BaseUserControls.UTextBox();
            this.lblStop = new System.Windows.Forms.Label();
            this.utxtStop = new TallaLin.BaseUserControls.UTextBox();
            this.btnCapture = new System.Windows.Forms.Button();
            this.lblFilters = new System.Windows.Forms.Label();
            this.lblRate = new System.Windows.Forms.Label();
            this.ucboRate = new TallaLin.BaseUserControls.UComboBox();
            this.lblRateUnit = new System.Windows.Forms.Label();
            this.pnlFilter1 = new System.Windows.Forms.Panel();
            this.uFilter1 = new TallaLin.Filters.UFilter();
            this.pnlFilter2 = new System.Windows.Forms.Panel();
            this.uFilter2 = new TallaLin.Filters.UFilter();
            this.pnlFilter3 = new System.Windows.Forms.Panel();
            this.uFilter3 = new TallaLin.Filters.UFilter();
            this.pnlFilter4 = new System.Windows.Forms.Panel();
            this.uFilter4 = new TallaLin.Filters.UFilter();
            this.btnRefresh = new System.Windows.Forms.Button();
            this.btnSaveFilter = new System.Windows.Forms.Button();
            this.btnSend = new System.Windows.Forms.Button();
            this.btnReceive = new System.Windows.Forms.Button();
            this.btnCheckSettings = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblMaxWeigh = new System.Windows.Forms.Label();
            this.lblEWeigh = new System.Windows.Forms.Label();
            this.lblWeighRate = new System.Windows.Forms.Label();
            this.lblCursorTime = new System.Windows.Forms.Label();
            this.lblCursorValue = new System.Windows.Forms.Label();
            this.picZoom = new System.Windows.Forms.PictureBox();
            this.pnlGraphic = new System.Windows.Forms.Panel();
            this.crtGraphic = new System.Windows.Forms.DataVisualization.Charting.Chart();
            this.uchkRawData = new TallaLin.BaseUserControls.UCheckBox();
            this.uchkLastFilterOnly = new TallaLin.BaseUserControls.UCheckBox();
            this.uchkSpectrum = new TallaLin.BaseUserControls.UCheckBox();
            this.uchkOverlap = new TallaLin.BaseUserControls.UCheckBox();
            this.pnlTools = new System.Windows.Forms.Panel();
            this.lblMeasurement = new System.Windows.Forms.Label();
            this.uchkSelection = new TallaLin.BaseUserControls.UCheckBox();
            this.uchkZeroSelection = new TallaLin.BaseUserControls.UCheckBox();
            this.btnClearSelection = new System.Windows.Forms.Button();
            this.lblSelection1X = new System.Windows.Forms.Label();
            this.lblSelection2X = new System.Windows.Forms.Label();
            this.lblSelectionDeltaX = new System.Windows.Forms.Label();
            this.lblSelectionAvgValue = new System.Windows.Forms.Label();
            this.lblSelectionMinY = new System.Windows.Forms.Label();
            this.lblSelectionMaxY = new System.Windows.Forms.Label();
            this.lblSelectionDeltaY = new System.Windows.Forms.Label();
            this.lblSelectionStdDevValue = new System.Windows.Forms.Label();
            this.lblExpand = new System.Windows.Forms.Label();
            this.btnExpandSx = new System.Windows.Forms.Button();
            this.btnExpandOut = new System.Windows.Forms.Button();
            this.btnExpandDx = new System.Windows.Forms.Button();
            this.lblNarrow = new System.Windows.Forms.Label();
            this.btnNarrowSx = new System.Windows.Forms.Button();
            this.btnNarrowIn = new System.Windows.Forms.Button();
            this.btnNarrowDx = new System.Windows.Forms.Button();
            this.lblMove = new System.Windows.Forms.Label();
            this.btnMoveLeft = new System.Windows.Forms.Button();
            this.btnMoveRight = new System.Windows.Forms.Button();
            this.btnWeighs = new System.Windows.Forms.Button();
            this.btnFilters = new System.Windows.Forms.Button();
            this.pnlWeighs = new System.Windows.Forms.Panel();
            this.pnlFilters = new System.Windows.Forms.Panel();
            this.lblOpenItem = new System.Windows.Forms.Label();
            this.lblClearList = new System.Windows.Forms.Label();
            this.tmrRxStart = new System.Windows.Forms.Timer(this.components);
            this.tmrSelectionAction = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.picTool)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picZoom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.crtGraphic)).BeginInit();
            this.pnlFilter1.SuspendLayout();
            this.pnlFilter2.SuspendLayout();
            this.pnlFilter3.SuspendLayout();
            this.pnlFilter4.SuspendLayout();
            this.panel1.SuspendLayout();
            this.pnlGraphic.SuspendLayout();
            this.pnlTools.SuspendLayout();
            this.SuspendLayout();
            // 
            // picTool
            // 
            this.picTool.Location = new System.Drawing.Point(10, 11);
            this.picTool.Name = "picTool";
            this.picTool.Size = new System.Drawing.Size(20, 17);
            this.picTool.TabIndex = 0;
            this.picTool.TabStop = false;
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.Location = new System.Drawing.Point(34, 7);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(100, 20);
            this.lblTitle.TabIndex = 1;
            this.lblTitle.Text = "Analysis";
            // 
            // lblDataAcquisition
            // 
            this.lblDataAcquisition.BackColor = System.Drawing.Color.Gray;
            this.lblDataAcquisition.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDataAcquisition.ForeColor = System.Drawing.Color.White;
            this.lblDataAcquisition.Location = new System.Drawing.Point(10, 40);
            this.lblDataAcquisition.Name = "lblDataAcquisition";
            this.lblDataAcquisition.Size = new System.Drawing.Size(240, 25);
            this.lblDataAcquisition.TabIndex = 2;
            this.lblDataAcquisition.Text = "Data acquisition";
            this.lblDataAcquisition.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ucboCapture
            // 
            this.ucboCapture.Location = new System.Drawing.Point(10, 70);
            this.ucboCapture.Name = "ucboCapture";
            this.ucboCapture.Size = new System.Drawing.Size(240, 26);
            this.ucboCapture.TabIndex = 3;
            this.ucboCapture.SelectionChanged += new TallaLin.BaseUserControls.UComboBox.SelectionChangedDelegate(this.ucboCapture_SelectionChanged);
            // 
            // lblStart
            // 
            this.lblStart.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStart.Location = new System.Drawing.Point(10, 104);
            this.lblStart.Name = "lblStart";
            this.lblStart.Size = new System.Drawing.Size(105, 16);
            this.lblStart.TabIndex = 4;
            this.lblStart.Text = "Start";
            // 
            // utxtStart
            // 
            this.utxtStart.Location = new System.Drawing.Point(120, 100);
            this.utxtStart.Name = "utxtStart";
            this.utxtStart.Size = new System.Drawing.Size(89, 26);
            this.utxtStart.TabIndex = 5;
            this.utxtStart.TextValue = "";
            // 
            // lblStop
            // 
            this.lblStop.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStop.Location = new System.Drawing.Point(10, 134);
            this.lblStop.Name = "lblStop";
            this.lblStop.Size = new System.Drawing.Size(105, 16);
            this.lblStop.TabIndex = 6;
            this.lblStop.Text = "Stop";
            // 
            // utxtStop
            // 
            this.utxtStop.Location = new System.Drawing.Point(120, 130);
            this.utxtStop.Name = "utxtStop";
            this.utxtStop.Size = new System.Drawing.Size(89, 26);
            this.utxtStop.TabIndex = 7;
            this.utxtStop.TextValue = "";
            // 
            // btnCapture
            // 
            this.btnCapture.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.btnCapture.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnCapture.FlatAppearance.BorderSize = 0;
            this.btnCapture.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCapture.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCapture.ForeColor = System.Drawing.Color.White;
            this.btnCapture.Location = new System.Drawing.Point(10, 162);
            this.btnCapture.Name = "btnCapture";
            this.btnCapture.Size = new System.Drawing.Size(240, 25);
            this.btnCapture.TabIndex = 8;
            this.btnCapture.Text = "Start capture";
            this.btnCapture.UseVisualStyleBackColor = false;
            this.btnCapture.Click += new System.EventHandler(this.btnCapture_Click);
            // 
            // lblFilters
            // 
            this.lblFilters.BackColor = System.Drawing.Color.Gray;
            this.lblFilters.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFilters.ForeColor = System.Drawing.Color.White;
            this.lblFilters.Location = new System.Drawing.Point(10, 195);
            this.lblFilters.Name = "lblFilters";
            this.lblFilters.Size = new System.Drawing.Size(240, 25);
            this.lblFilters.TabIndex = 9;
            this.lblFilters.Text = "Filters";
            this.lblFilters.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblRate
            // 
            this.lblRate.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblRate.Location = new System.Drawing.Point(10, 229);
            this.lblRate.Name = "lblRate";
            this.lblRate.Size = new System.Drawing.Size(45, 16);
            this.lblRate.TabIndex = 10;
            this.lblRate.Text = "Rate";
            // 
            // ucboRate
            // 
            this.ucboRate.Location = new System.Drawing.Point(60, 225);
            this.ucboRate.Name = "ucboRate";
            this.ucboRate.Size = new System.Drawing.Size(130, 26);
            this.ucboRate.TabIndex = 11;
            // 
            // lblRateUnit
            // 
            this.lblRateUnit.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblRateUnit.Location = new System.Drawing.Point(196, 229);
            this.lblRateUnit.Name = "lblRateUnit";
            this.lblRateUnit.Size = new System.Drawing.Size(40, 16);
            this.lblRateUnit.TabIndex = 12;
            this.lblRateUnit.Text = "Hz";
            // 
            // pnlFilter1
            // 
            this.pnlFilter1.Location = new System.Drawing.Point(10, 255);
            this.pnlFilter1.Name = "pnlFilter1";
            this.pnlFilter1.Size = new System.Drawing.Size(118, 92);
            this.pnlFilter1.TabIndex = 13;
            this.pnlFilter1.Controls.Add(this.uFilter1);
            // 
            // uFilter1
            // 
            this.uFilter1.Location = new System.Drawing.Point(2, 2);
            this.uFilter1.Name = "uFilter1";
            this.uFilter1.Size = new System.Drawing.Size(90, 88);
            this.uFilter1.TabIndex = 14;
            // 
            // pnlFilter2
            // 
            this.pnlFilter2.Location = new System.Drawing.Point(132, 255);
            this.pnlFilter2.Name = "pnlFilter2";
            this.pnlFilter2.Size = new System.Drawing.Size(118, 92);
            this.pnlFilter2.TabIndex = 15;
            this.pnlFilter2.Controls.Add(this.uFilter2);
            // 
            // uFilter2
            // 
            this.uFilter2.Location = new System.Drawing.Point(2, 2);
            this.uFilter2.Name = "uFilter2";
            this.uFilter2.Size = new System.Drawing.Size(90, 88);
            this.uFilter2.TabIndex = 16;
            // 
            // pnlFilter3
            // 
            this.pnlFilter3.Location = new System.Drawing.Point(10, 349);
            this.pnlFilter3.Name = "pnlFilter3";
            this.pnlFilter3.Size = new System.Drawing.Size(118, 92);
            this.pnlFilter3.TabIndex = 17;
            this.pnlFilter3.Controls.Add(this.uFilter3);
            // 
            // uFilter3
            // 
            this.uFilter3.Location = new System.Drawing.Point(2, 2);
            this.uFilter3.Name = "uFilter3";
            this.uFilter3.Size = new System.Drawing.Size(90, 88);
            this.uFilter3.TabIndex = 18;
            // 
            // pnlFilter4
            // 
            this.pnlFilter4.Location = new System.Drawing.Point(132, 349);
            this.pnlFilter4.Name = "pnlFilter4";
            this.pnlFilter4.Size = new System.Drawing.Size(118, 92);
            this.pnlFilter4.TabIndex = 19;
            this.pnlFilter4.Controls.Add(this.uFilter4);
            // 
            // uFilter4
            // 
            this.uFilter4.Location = new System.Drawing.Point(2, 2);
            this.uFilter4.Name = "uFilter4";
            this.uFilter4.Size = new System.Drawing.Size(90, 88);
            this.uFilter4.TabIndex = 20;
            // 
            // btnRefresh
            // 
            this.btnRefresh.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.btnRefresh.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnRefresh.FlatAppearance.BorderSize = 0;
            this.btnRefresh.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnRefresh.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnRefresh.ForeColor = System.Drawing.Color.White;
            this.btnRefresh.Location = new System.Drawing.Point(10, 446);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(118, 25);
            this.btnRefresh.TabIndex = 21;
            this.btnRefresh.Text = "Refresh";
            this.btnRefresh.UseVisualStyleBackColor = false;
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // btnSaveFilter
            // 
            this.btnSaveFilter.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.btnSaveFilter.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSaveFilter.FlatAppearance.BorderSize = 0;
            this.btnSaveFilter.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSaveFilter.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnSaveFilter.ForeColor = System.Drawing.Color.White;
            this.btnSaveFilter.Location = new System.Drawing.Point(132, 446);
            this.btnSaveFilter.Name = "btnSaveFilter";
            this.btnSaveFilter.Size = new System.Drawing.Size(118, 25);
            this.btnSaveFilter.TabIndex = 22;
            this.btnSaveFilter.Text = "Save filter";
            this.btnSaveFilter.UseVisualStyleBackColor = false;
            this.btnSaveFilter.Click += new System.EventHandler(this.btnSaveFilter_Click);
            // 
            // btnSend
            // 
            this.btnSend.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.btnSend.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSend.FlatAppearance.BorderSize = 0;
            this.btnSend.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSend.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnSend.ForeColor = System.Drawing.Color.White;
            this.btnSend.Location = new System.Drawing.Point(10, 476);
            this.btnSend.Name = "btnSend";
            this.btnSend.Size = new System.Drawing.Size(118, 25);
            this.btnSend.TabIndex = 23;
            this.btnSend.Text = "Send";
            this.btnSend.UseVisualStyleBackColor = false;
            this.btnSend.Click += new System.EventHandler(this.btnSend_Click);
            // 
            // btnReceive
            // 
            this.btnReceive.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.btnReceive.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnReceive.FlatAppearance.BorderSize = 0;
            this.btnReceive.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnReceive.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnReceive.ForeColor = System.Drawing.Color.White;
            this.btnReceive.Location = new System.Drawing.Point(132, 476);
            this.btnReceive.Name = "btnReceive";
            this.btnReceive.Size = new System.Drawing.Size(118, 25);
            this.btnReceive.TabIndex = 24;
            this.btnReceive.Text = "Receive";
            this.btnReceive.UseVisualStyleBackColor = false;
            this.btnReceive.Click += new System.EventHandler(this.btnReceive_Click);
            // 
            // btnCheckSettings
            // 
            this.btnCheckSettings.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.btnCheckSettings.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnCheckSettings.FlatAppearance.BorderSize = 0;
            this.btnCheckSettings.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCheckSettings.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnCheckSettings.ForeColor = System.Drawing.Color.White;
            this.btnCheckSettings.Location = new System.Drawing.Point(10, 506);
            this.btnCheckSettings.Name = "btnCheckSettings";
            this.btnCheckSettings.Size = new System.Drawing.Size(240, 25);
            this.btnCheckSettings.TabIndex = 25;
            this.btnCheckSettings.Text = "Check settings";
            this.btnCheckSettings.UseVisualStyleBackColor = false;
            this.btnCheckSettings.Click += new System.EventHandler(this.btnCheckSettings_Click);
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Location = new System.Drawing.Point(260, 7);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(400, 28);
            this.panel1.TabIndex = 26;
            this.panel1.Controls.Add(this.lblMaxWeigh);
            this.panel1.Controls.Add(this.lblEWeigh);
            this.panel1.Controls.Add(this.lblWeighRate);
            this.panel1.Controls.Add(this.lblCursorTime);
            this.panel1.Controls.Add(this.lblCursorValue);
            this.panel1.Controls.Add(this.picZoom);
            // 
            // lblMaxWeigh
            // 
            this.lblMaxWeigh.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMaxWeigh.Location = new System.Drawing.Point(0, 6);
            this.lblMaxWeigh.Name = "lblMaxWeigh";
            this.lblMaxWeigh.Size = new System.Drawing.Size(80, 16);
            this.lblMaxWeigh.TabIndex = 27;
            this.lblMaxWeigh.Text = "Max -";
            // 
            // lblEWeigh
            // 
            this.lblEWeigh.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblEWeigh.Location = new System.Drawing.Point(80, 6);
            this.lblEWeigh.Name = "lblEWeigh";
            this.lblEWeigh.Size = new System.Drawing.Size(60, 16);
            this.lblEWeigh.TabIndex = 28;
            this.lblEWeigh.Text = "e -";
            // 
            // lblWeighRate
            // 
            this.lblWeighRate.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblWeighRate.Location = new System.Drawing.Point(140, 6);
            this.lblWeighRate.Name = "lblWeighRate";
            this.lblWeighRate.Size = new System.Drawing.Size(80, 16);
            this.lblWeighRate.TabIndex = 29;
            this.lblWeighRate.Text = "Rate -";
            // 
            // lblCursorTime
            // 
            this.lblCursorTime.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCursorTime.Location = new System.Drawing.Point(220, 6);
            this.lblCursorTime.Name = "lblCursorTime";
            this.lblCursorTime.Size = new System.Drawing.Size(80, 16);
            this.lblCursorTime.TabIndex = 30;
            this.lblCursorTime.Text = "T -";
            // 
            // lblCursorValue
            // 
            this.lblCursorValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCursorValue.Location = new System.Drawing.Point(300, 6);
            this.lblCursorValue.Name = "lblCursorValue";
            this.lblCursorValue.Size = new System.Drawing.Size(75, 16);
            this.lblCursorValue.TabIndex = 31;
            this.lblCursorValue.Text = "W -";
            // 
            // picZoom
            // 
            this.picZoom.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.picZoom.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.picZoom.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picZoom.Location = new System.Drawing.Point(378, 4);
            this.picZoom.Name = "picZoom";
            this.picZoom.Size = new System.Drawing.Size(20, 20);
            this.picZoom.TabIndex = 32;
            this.picZoom.TabStop = false;
            this.picZoom.Click += new System.EventHandler(this.picZoom_Click);
            // 
            // pnlGraphic
            // 
            this.pnlGraphic.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlGraphic.Location = new System.Drawing.Point(260, 40);
            this.pnlGraphic.Name = "pnlGraphic";
            this.pnlGraphic.Size = new System.Drawing.Size(400, 330);
            this.pnlGraphic.TabIndex = 33;
            this.pnlGraphic.Controls.Add(this.crtGraphic);
            // 
            // crtGraphic
            // 
            chartArea1.Name = "ChartArea1";
            this.crtGraphic.ChartAreas.Add(chartArea1);
            this.crtGraphic.Dock = System.Windows.Forms.DockStyle.Fill;
            this.crtGraphic.Location = new System.Drawing.Point(0, 0);
            this.crtGraphic.Name = "crtGraphic";
            this.crtGraphic.Size = new System.Drawing.Size(400, 330);
            this.crtGraphic.TabIndex = 34;
            this.crtGraphic.MouseDown += new System.Windows.Forms.MouseEventHandler(this.crtGraphic_MouseDown);
            this.crtGraphic.MouseMove += new System.Windows.Forms.MouseEventHandler(this.crtGraphic_MouseMove);
            this.crtGraphic.MouseUp += new System.Windows.Forms.MouseEventHandler(this.crtGraphic_MouseUp);
            this.crtGraphic.SelectionRangeChanged += new System.EventHandler<System.Windows.Forms.DataVisualization.Charting.CursorEventArgs>(this.crtGraphic_SelectionRangeChanged);
            // 
            // uchkRawData
            // 
            this.uchkRawData.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.uchkRawData.Checked = false;
            this.uchkRawData.Location = new System.Drawing.Point(260, 374);
            this.uchkRawData.Name = "uchkRawData";
            this.uchkRawData.Size = new System.Drawing.Size(100, 26);
            this.uchkRawData.TabIndex = 35;
            this.uchkRawData.TextValue = "Raw data";
            // 
            // uchkLastFilterOnly
            // 
            this.uchkLastFilterOnly.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.uchkLastFilterOnly.Checked = false;
            this.uchkLastFilterOnly.Location = new System.Drawing.Point(360, 374);
            this.uchkLastFilterOnly.Name = "uchkLastFilterOnly";
            this.uchkLastFilterOnly.Size = new System.Drawing.Size(100, 26);
            this.uchkLastFilterOnly.TabIndex = 36;
            this.uchkLastFilterOnly.TextValue = "Last filter only";
            // 
            // uchkSpectrum
            // 
            this.uchkSpectrum.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.uchkSpectrum.Checked = false;
            this.uchkSpectrum.Location = new System.Drawing.Point(460, 374);
            this.uchkSpectrum.Name = "uchkSpectrum";
            this.uchkSpectrum.Size = new System.Drawing.Size(100, 26);
            this.uchkSpectrum.TabIndex = 37;
            this.uchkSpectrum.TextValue = "Spectrum";
            this.uchkSpectrum.Selected += new TallaLin.BaseUserControls.UCheckBox.SelectedDelegate(this.uchkSpectrum_Selected);
            // 
            // uchkOverlap
            // 
            this.uchkOverlap.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.uchkOverlap.Checked = false;
            this.uchkOverlap.Location = new System.Drawing.Point(560, 374);
            this.uchkOverlap.Name = "uchkOverlap";
            this.uchkOverlap.Size = new System.Drawing.Size(100, 26);
            this.uchkOverlap.TabIndex = 38;
            this.uchkOverlap.TextValue = "Overlap";
            this.uchkOverlap.Selected += new TallaLin.BaseUserControls.UCheckBox.SelectedDelegate(this.uchkOverlap_Selected);
            // 
            // pnlTools
            // 
            this.pnlTools.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlTools.Location = new System.Drawing.Point(260, 402);
            this.pnlTools.Name = "pnlTools";
            this.pnlTools.Size = new System.Drawing.Size(400, 150);
            this.pnlTools.TabIndex = 39;
            this.pnlTools.Controls.Add(this.lblMeasurement);
            this.pnlTools.Controls.Add(this.uchkSelection);
            this.pnlTools.Controls.Add(this.uchkZeroSelection);
            this.pnlTools.Controls.Add(this.btnClearSelection);
            this.pnlTools.Controls.Add(this.lblSelection1X);
            this.pnlTools.Controls.Add(this.lblSelection2X);
            this.pnlTools.Controls.Add(this.lblSelectionDeltaX);
            this.pnlTools.Controls.Add(this.lblSelectionAvgValue);
            this.pnlTools.Controls.Add(this.lblSelectionMinY);
            this.pnlTools.Controls.Add(this.lblSelectionMaxY);
            this.pnlTools.Controls.Add(this.lblSelectionDeltaY);
            this.pnlTools.Controls.Add(this.lblSelectionStdDevValue);
            this.pnlTools.Controls.Add(this.lblExpand);
            this.pnlTools.Controls.Add(this.btnExpandSx);
            this.pnlTools.Controls.Add(this.btnExpandOut);
            this.pnlTools.Controls.Add(this.btnExpandDx);
            this.pnlTools.Controls.Add(this.lblNarrow);
            this.pnlTools.Controls.Add(this.btnNarrowSx);
            this.pnlTools.Controls.Add(this.btnNarrowIn);
            this.pnlTools.Controls.Add(this.btnNarrowDx);
            this.pnlTools.Controls.Add(this.lblMove);
            this.pnlTools.Controls.Add(this.btnMoveLeft);
            this.pnlTools.Controls.Add(this.btnMoveRight);
            // 
            // lblMeasurement
            // 
            this.lblMeasurement.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.lblMeasurement.BackColor = System.Drawing.Color.Gray;
            this.lblMeasurement.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMeasurement.ForeColor = System.Drawing.Color.White;
            this.lblMeasurement.Location = new System.Drawing.Point(0, 0);
            this.lblMeasurement.Name = "lblMeasurement";
            this.lblMeasurement.Size = new System.Drawing.Size(400, 25);
            this.lblMeasurement.TabIndex = 40;
            this.lblMeasurement.Text = "Measurement";
            this.lblMeasurement.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // uchkSelection
            // 
            this.uchkSelection.Checked = false;
            this.uchkSelection.Location = new System.Drawing.Point(0, 30);
            this.uchkSelection.Name = "uchkSelection";
            this.uchkSelection.Size = new System.Drawing.Size(140, 26);
            this.uchkSelection.TabIndex = 41;
            this.uchkSelection.TextValue = "Enable selection";
            this.uchkSelection.Selected += new TallaLin.BaseUserControls.UCheckBox.SelectedDelegate(this.uchkSelection_Selected);
            // 
            // uchkZeroSelection
            // 
            this.uchkZeroSelection.Checked = false;
            this.uchkZeroSelection.Location = new System.Drawing.Point(145, 30);
            this.uchkZeroSelection.Name = "uchkZeroSelection";
            this.uchkZeroSelection.Size = new System.Drawing.Size(120, 26);
            this.uchkZeroSelection.TabIndex = 42;
            this.uchkZeroSelection.TextValue = "Zero";
            this.uchkZeroSelection.Selected += new TallaLin.BaseUserControls.UCheckBox.SelectedDelegate(this.uchkZeroSelection_Selected);
            // 
            // btnClearSelection
            // 
            this.btnClearSelection.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.btnClearSelection.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnClearSelection.FlatAppearance.BorderSize = 0;
            this.btnClearSelection.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnClearSelection.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnClearSelection.ForeColor = System.Drawing.Color.White;
            this.btnClearSelection.Location = new System.Drawing.Point(310, 30);
            this.btnClearSelection.Name = "btnClearSelection";
            this.btnClearSelection.Size = new System.Drawing.Size(87, 25);
            this.btnClearSelection.TabIndex = 43;
            this.btnClearSelection.Text = "Clear";
            this.btnClearSelection.UseVisualStyleBackColor = false;
            this.btnClearSelection.Click += new System.EventHandler(this.btnClearSelection_Click);
            // 
            // lblSelection1X
            // 
            this.lblSelection1X.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSelection1X.Location = new System.Drawing.Point(0, 62);
            this.lblSelection1X.Name = "lblSelection1X";
            this.lblSelection1X.Size = new System.Drawing.Size(95, 16);
            this.lblSelection1X.TabIndex = 44;
            this.lblSelection1X.Text = "T1 -";
            // 
            // lblSelection2X
            // 
            this.lblSelection2X.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSelection2X.Location = new System.Drawing.Point(100, 62);
            this.lblSelection2X.Name = "lblSelection2X";
            this.lblSelection2X.Size = new System.Drawing.Size(95, 16);
            this.lblSelection2X.TabIndex = 45;
            this.lblSelection2X.Text = "T2 -";
            // 
            // lblSelectionDeltaX
            // 
            this.lblSelectionDeltaX.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSelectionDeltaX.Location = new System.Drawing.Point(200, 62);
            this.lblSelectionDeltaX.Name = "lblSelectionDeltaX";
            this.lblSelectionDeltaX.Size = new System.Drawing.Size(95, 16);
            this.lblSelectionDeltaX.TabIndex = 46;
            this.lblSelectionDeltaX.Text = "ΔT -";
            // 
            // lblSelectionAvgValue
            // 
            this.lblSelectionAvgValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSelectionAvgValue.Location = new System.Drawing.Point(300, 62);
            this.lblSelectionAvgValue.Name = "lblSelectionAvgValue";
            this.lblSelectionAvgValue.Size = new System.Drawing.Size(95, 16);
            this.lblSelectionAvgValue.TabIndex = 47;
            this.lblSelectionAvgValue.Text = "Avg -";
            // 
            // lblSelectionMinY
            // 
            this.lblSelectionMinY.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSelectionMinY.Location = new System.Drawing.Point(0, 82);
            this.lblSelectionMinY.Name = "lblSelectionMinY";
            this.lblSelectionMinY.Size = new System.Drawing.Size(95, 16);
            this.lblSelectionMinY.TabIndex = 48;
            this.lblSelectionMinY.Text = "Min -";
            // 
            // lblSelectionMaxY
            // 
            this.lblSelectionMaxY.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSelectionMaxY.Location = new System.Drawing.Point(100, 82);
            this.lblSelectionMaxY.Name = "lblSelectionMaxY";
            this.lblSelectionMaxY.Size = new System.Drawing.Size(95, 16);
            this.lblSelectionMaxY.TabIndex = 49;
            this.lblSelectionMaxY.Text = "Max -";
            // 
            // lblSelectionDeltaY
            // 
            this.lblSelectionDeltaY.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSelectionDeltaY.Location = new System.Drawing.Point(200, 82);
            this.lblSelectionDeltaY.Name = "lblSelectionDeltaY";
            this.lblSelectionDeltaY.Size = new System.Drawing.Size(95, 16);
            this.lblSelectionDeltaY.TabIndex = 50;
            this.lblSelectionDeltaY.Text = "ΔW -";
            // 
            // lblSelectionStdDevValue
            // 
            this.lblSelectionStdDevValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSelectionStdDevValue.Location = new System.Drawing.Point(300, 82);
            this.lblSelectionStdDevValue.Name = "lblSelectionStdDevValue";
            this.lblSelectionStdDevValue.Size = new System.Drawing.Size(95, 16);
            this.lblSelectionStdDevValue.TabIndex = 51;
            this.lblSelectionStdDevValue.Text = "σ -";
            // 
            // lblExpand
            // 
            this.lblExpand.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblExpand.Location = new System.Drawing.Point(0, 110);
            this.lblExpand.Name = "lblExpand";
            this.lblExpand.Size = new System.Drawing.Size(55, 16);
            this.lblExpand.TabIndex = 52;
            this.lblExpand.Text = "Expand";
            // 
            // btnExpandSx
            // 
            this.btnExpandSx.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.btnExpandSx.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnExpandSx.FlatAppearance.BorderSize = 0;
            this.btnExpandSx.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnExpandSx.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnExpandSx.ForeColor = System.Drawing.Color.White;
            this.btnExpandSx.Location = new System.Drawing.Point(55, 106);
            this.btnExpandSx.Name = "btnExpandSx";
            this.btnExpandSx.Size = new System.Drawing.Size(28, 25);
            this.btnExpandSx.TabIndex = 53;
            this.btnExpandSx.Text = "<";
            this.btnExpandSx.UseVisualStyleBackColor = false;
            this.btnExpandSx.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnExpandSx_MouseDown);
            this.btnExpandSx.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnExpandSx_MouseUp);
            // 
            // btnExpandOut
            // 
            this.btnExpandOut.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.btnExpandOut.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnExpandOut.FlatAppearance.BorderSize = 0;
            this.btnExpandOut.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnExpandOut.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnExpandOut.ForeColor = System.Drawing.Color.White;
            this.btnExpandOut.Location = new System.Drawing.Point(85, 106);
            this.btnExpandOut.Name = "btnExpandOut";
            this.btnExpandOut.Size = new System.Drawing.Size(28, 25);
            this.btnExpandOut.TabIndex = 54;
            this.btnExpandOut.Text = "<>";
            this.btnExpandOut.UseVisualStyleBackColor = false;
            this.btnExpandOut.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnExpandOut_MouseDown);
            this.btnExpandOut.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnExpandOut_MouseUp);
            // 
            // btnExpandDx
            // 
            this.btnExpandDx.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.btnExpandDx.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnExpandDx.FlatAppearance.BorderSize = 0;
            this.btnExpandDx.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnExpandDx.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnExpandDx.ForeColor = System.Drawing.Color.White;
            this.btnExpandDx.Location = new System.Drawing.Point(115, 106);
            this.btnExpandDx.Name = "btnExpandDx";
            this.btnExpandDx.Size = new System.Drawing.Size(28, 25);
            this.btnExpandDx.TabIndex = 55;
            this.btnExpandDx.Text = ">";
            this.btnExpandDx.UseVisualStyleBackColor = false;
            this.btnExpandDx.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnExpandDx_MouseDown);
            this.btnExpandDx.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnExpandDx_MouseUp);
            // 
            // lblNarrow
            // 
            this.lblNarrow.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblNarrow.Location = new System.Drawing.Point(148, 110);
            this.lblNarrow.Name = "lblNarrow";
            this.lblNarrow.Size = new System.Drawing.Size(55, 16);
            this.lblNarrow.TabIndex = 56;
            this.lblNarrow.Text = "Narrow";
            // 
            // btnNarrowSx
            // 
            this.btnNarrowSx.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.btnNarrowSx.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnNarrowSx.FlatAppearance.BorderSize = 0;
            this.btnNarrowSx.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnNarrowSx.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnNarrowSx.ForeColor = System.Drawing.Color.White;
            this.btnNarrowSx.Location = new System.Drawing.Point(203, 106);
            this.btnNarrowSx.Name = "btnNarrowSx";
            this.btnNarrowSx.Size = new System.Drawing.Size(28, 25);
            this.btnNarrowSx.TabIndex = 57;
            this.btnNarrowSx.Text = ">";
            this.btnNarrowSx.UseVisualStyleBackColor = false;
            this.btnNarrowSx.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnNarrowSx_MouseDown);
            this.btnNarrowSx.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnNarrowSx_MouseUp);
            // 
            // btnNarrowIn
            // 
            this.btnNarrowIn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.btnNarrowIn.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnNarrowIn.FlatAppearance.BorderSize = 0;
            this.btnNarrowIn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnNarrowIn.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnNarrowIn.ForeColor = System.Drawing.Color.White;
            this.btnNarrowIn.Location = new System.Drawing.Point(233, 106);
            this.btnNarrowIn.Name = "btnNarrowIn";
            this.btnNarrowIn.Size = new System.Drawing.Size(28, 25);
            this.btnNarrowIn.TabIndex = 58;
            this.btnNarrowIn.Text = "><";
            this.btnNarrowIn.UseVisualStyleBackColor = false;
            this.btnNarrowIn.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnNarrowIn_MouseDown);
            this.btnNarrowIn.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnNarrowIn_MouseUp);
            // 
            // btnNarrowDx
            // 
            this.btnNarrowDx.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.btnNarrowDx.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnNarrowDx.FlatAppearance.BorderSize = 0;
            this.btnNarrowDx.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnNarrowDx.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnNarrowDx.ForeColor = System.Drawing.Color.White;
            this.btnNarrowDx.Location = new System.Drawing.Point(263, 106);
            this.btnNarrowDx.Name = "btnNarrowDx";
            this.btnNarrowDx.Size = new System.Drawing.Size(28, 25);
            this.btnNarrowDx.TabIndex = 59;
            this.btnNarrowDx.Text = "<";
            this.btnNarrowDx.UseVisualStyleBackColor = false;
            this.btnNarrowDx.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnNarrowDx_MouseDown);
            this.btnNarrowDx.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnNarrowDx_MouseUp);
            // 
            // lblMove
            // 
            this.lblMove.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMove.Location = new System.Drawing.Point(296, 110);
            this.lblMove.Name = "lblMove";
            this.lblMove.Size = new System.Drawing.Size(45, 16);
            this.lblMove.TabIndex = 60;
            this.lblMove.Text = "Move";
            // 
            // btnMoveLeft
            // 
            this.btnMoveLeft.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.btnMoveLeft.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnMoveLeft.FlatAppearance.BorderSize = 0;
            this.btnMoveLeft.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnMoveLeft.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnMoveLeft.ForeColor = System.Drawing.Color.White;
            this.btnMoveLeft.Location = new System.Drawing.Point(341, 106);
            this.btnMoveLeft.Name = "btnMoveLeft";
            this.btnMoveLeft.Size = new System.Drawing.Size(28, 25);
            this.btnMoveLeft.TabIndex = 61;
            this.btnMoveLeft.Text = "<<";
            this.btnMoveLeft.UseVisualStyleBackColor = false;
            this.btnMoveLeft.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnMoveLeft_MouseDown);
            this.btnMoveLeft.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnMoveLeft_MouseUp);
            // 
            // btnMoveRight
            // 
            this.btnMoveRight.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.btnMoveRight.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnMoveRight.FlatAppearance.BorderSize = 0;
            this.btnMoveRight.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnMoveRight.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnMoveRight.ForeColor = System.Drawing.Color.White;
            this.btnMoveRight.Location = new System.Drawing.Point(371, 106);
            this.btnMoveRight.Name = "btnMoveRight";
            this.btnMoveRight.Size = new System.Drawing.Size(28, 25);
            this.btnMoveRight.TabIndex = 62;
            this.btnMoveRight.Text = ">>";
            this.btnMoveRight.UseVisualStyleBackColor = false;
            this.btnMoveRight.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnMoveRight_MouseDown);
            this.btnMoveRight.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnMoveRight_MouseUp);
            // 
            // btnWeighs
            // 
            this.btnWeighs.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnWeighs.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.btnWeighs.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnWeighs.FlatAppearance.BorderSize = 0;
            this.btnWeighs.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnWeighs.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnWeighs.ForeColor = System.Drawing.Color.White;
            this.btnWeighs.Location = new System.Drawing.Point(670, 40);
            this.btnWeighs.Name = "btnWeighs";
            this.btnWeighs.Size = new System.Drawing.Size(84, 25);
            this.btnWeighs.TabIndex = 63;
            this.btnWeighs.Text = "Weighs";
            this.btnWeighs.UseVisualStyleBackColor = false;
            this.btnWeighs.Click += new System.EventHandler(this.btnWeighs_Click);
            // 
            // btnFilters
            // 
            this.btnFilters.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnFilters.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(151)))), ((int)(((byte)(193)))));
            this.btnFilters.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnFilters.FlatAppearance.BorderSize = 0;
            this.btnFilters.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnFilters.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnFilters.ForeColor = System.Drawing.Color.White;
            this.btnFilters.Location = new System.Drawing.Point(758, 40);
            this.btnFilters.Name = "btnFilters";
            this.btnFilters.Size = new System.Drawing.Size(84, 25);
            this.btnFilters.TabIndex = 64;
            this.btnFilters.Text = "Filters";
            this.btnFilters.UseVisualStyleBackColor = false;
            this.btnFilters.Click += new System.EventHandler(this.btnFilters_Click);
            // 
            // pnlWeighs
            // 
            this.pnlWeighs.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlWeighs.AutoScroll = true;
            this.pnlWeighs.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlWeighs.Location = new System.Drawing.Point(670, 70);
            this.pnlWeighs.Name = "pnlWeighs";
            this.pnlWeighs.Size = new System.Drawing.Size(172, 430);
            this.pnlWeighs.TabIndex = 65;
            // 
            // pnlFilters
            // 
            this.pnlFilters.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlFilters.AutoScroll = true;
            this.pnlFilters.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlFilters.Location = new System.Drawing.Point(670, 70);
            this.pnlFilters.Name = "pnlFilters";
            this.pnlFilters.Size = new System.Drawing.Size(172, 430);
            this.pnlFilters.TabIndex = 66;
            this.pnlFilters.Visible = false;
            // 
            // lblOpenItem
            // 
            this.lblOpenItem.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblOpenItem.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblOpenItem.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblOpenItem.Location = new System.Drawing.Point(670, 510);
            this.lblOpenItem.Name = "lblOpenItem";
            this.lblOpenItem.Size = new System.Drawing.Size(84, 16);
            this.lblOpenItem.TabIndex = 67;
            this.lblOpenItem.Text = "Open";
            this.lblOpenItem.Click += new System.EventHandler(this.lblOpenItem_Click);
            // 
            // lblClearList
            // 
            this.lblClearList.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblClearList.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblClearList.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblClearList.Location = new System.Drawing.Point(758, 510);
            this.lblClearList.Name = "lblClearList";
            this.lblClearList.Size = new System.Drawing.Size(84, 16);
            this.lblClearList.TabIndex = 68;
            this.lblClearList.Text = "Clear list";
            this.lblClearList.Click += new System.EventHandler(this.lblClearList_Click);
            // 
            // tmrRxStart
            // 
            this.tmrRxStart.Interval = 500;
            this.tmrRxStart.Tick += new System.EventHandler(this.tmrRxStart_Tick);
            // 
            // tmrSelectionAction
            // 
            this.tmrSelectionAction.Interval = 100;
            this.tmrSelectionAction.Tick += new System.EventHandler(this.tmrSelectionAction_Tick);
            // 
            // UAnalysis
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.lblClearList);
            this.Controls.Add(this.lblOpenItem);
            this.Controls.Add(this.pnlFilters);
            this.Controls.Add(this.pnlWeighs);
            this.Controls.Add(this.btnFilters);
            this.Controls.Add(this.btnWeighs);
            this.Controls.Add(this.pnlTools);
            this.Controls.Add(this.uchkOverlap);
            this.Controls.Add(this.uchkSpectrum);
            this.Controls.Add(this.uchkLastFilterOnly);
            this.Controls.Add(this.uchkRawData);
            this.Controls.Add(this.pnlGraphic);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btnCheckSettings);
            this.Controls.Add(this.btnReceive);
            this.Controls.Add(this.btnSend);
            this.Controls.Add(this.btnSaveFilter);
            this.Controls.Add(this.btnRefresh);
            this.Controls.Add(this.pnlFilter4);
            this.Controls.Add(this.pnlFilter3);
            this.Controls.Add(this.pnlFilter2);
            this.Controls.Add(this.pnlFilter1);
            this.Controls.Add(this.lblRateUnit);
            this.Controls.Add(this.ucboRate);
            this.Controls.Add(this.lblRate);
            this.Controls.Add(this.lblFilters);
            this.Controls.Add(this.btnCapture);
            this.Controls.Add(this.utxtStop);
            this.Controls.Add(this.lblStop);
            this.Controls.Add(this.utxtStart);
            this.Controls.Add(this.lblStart);
            this.Controls.Add(this.ucboCapture);
            this.Controls.Add(this.lblDataAcquisition);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.picTool);
            this.Name = "UAnalysis";
            this.Size = new System.Drawing.Size(852, 555);
            this.Load += new System.EventHandler(this.UAnalysis_Load);
            this.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.UAnalysis_MouseWheel);
            ((System.ComponentModel.ISupportInitialize)(this.picTool)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picZoom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.crtGraphic)).EndInit();
            this.pnlFilter1.ResumeLayout(false);
            this.pnlFilter2.ResumeLayout(false);
            this.pnlFilter3.ResumeLayout(false);
            this.pnlFilter4.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.pnlGraphic.ResumeLayout(false);
            this.pnlTools.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
