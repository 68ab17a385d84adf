namespace UserInterface {
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    public partial class ProductSettingsDialog : Form {

        private void ApplyDefaults(object sender, System.EventArgs e) {
            enabledRadioButton.Checked = true;
            timeoutTrackBar.Value = 4;
            checkBoxEnableSound.Checked = false;
            checkBoxOption.Checked = false;
            comboBoxLanguage.Text = "2.628";
            checkBoxShowHeader.Checked = false;
            checkBoxHistory.Checked = false;
            trackBarVolume.Value = 0;
            autoSaveCheckBox.Checked = false;
            maxItemsNumeric.Value = 25;
            checkBoxAutoStart.Checked = true;
            checkBoxRememberSize.Checked = false;
            comboBoxSize.Text = "2.656";
            checkBoxCompact.Checked = false;
            trackBarZoom.Value = 8;
            comboBoxFont.Text = "2.670";
            checkBoxAdvanced.Checked = false;
            labelColorSample.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            comboBoxTheme.Text = "2.712";
            checkBoxShowTooltips.Checked = false;
            autoRefreshCheckBox.Checked = false;
            textBoxPath.Text = "2.722";
            pathTextBox.Text = "2.730";
        }

        private void OnZoomChanged(object sender, System.EventArgs e) {
            this.UpdatePreviewImage(trackBarZoom.Value);
        }

        private void UpdatePreviewImage(int zoom) {
            switch (zoom) {
            case 1:
            case 2:
            case 3:
                logoPictureBox.Image = Scanner.Scan_A;
                break;
            case 4:
            case 5:
            case 6:
                logoPictureBox.Image = Scanner.Scan_B;
                break;
            case 9:
            case 10:
            case 12:
                logoPictureBox.Image = Scanner.Scan_B_WithPdfImage;
                break;
            case 13:
            case 14:
            case 15:
                logoPictureBox.Image = Scanner.Scan_C;
                break;
            case 7:
            case 8:
            case 11:
            default:
                logoPictureBox.Image = Scanner.Scan_A_WithPdfImage;
                break;
            }
        }

        private void OnOpacityChanged(object sender, System.EventArgs e) {
            this.UpdateOpacityLabel(timeoutTrackBar.Value);
        }

        private void UpdateOpacityLabel(int value) {
            string level;
            if (value < 3) {
                timeoutTrackBar.Value = 3;
                value = 3;
            }
            if (value == 3) {
                level = "2.770";
            } else if (value <= 6) {
                level = "2.736";
            } else {
                level = "2.798";
            }
            opacityLabel.Text = "2.828" + value.ToString() + "2.860" + level;
        }

        private void OpenHelpOnClosing(object sender, System.ComponentModel.CancelEventArgs e) {
            try {
                System.Diagnostics.Process.Start("product-settings");
            } catch {
            }
        }

        private void OpenHelpLink(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
            try {
                System.Diagnostics.Process.Start("product-settings");
            } catch {
            }
        }

        private void ChooseColor(object sender, System.EventArgs e) {
            System.Windows.Forms.ColorDialog colorDialog = new System.Windows.Forms.ColorDialog();
            if (colorDialog.ShowDialog() == DialogResult.OK) {
                labelColorSample.BackColor = colorDialog.Color;
            }
            colorDialog.Dispose();
        }

        private void RefreshColorSample(object sender, System.EventArgs e) {
            labelColorSample.ForeColor = labelColorSample.BackColor;
        }

        private void UpdateControlStates(object sender, System.EventArgs e) {
            if (checkBoxAdvanced.Checked) {
                comboBoxTheme.Enabled = true;
                labelStatus.Enabled = true;
            } else {
                comboBoxTheme.Enabled = false;
                labelStatus.Enabled = false;
            }
        }

        private void FilterDecimalInput(object sender, System.Windows.Forms.KeyPressEventArgs e) {
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar) && e.KeyChar != '.') {
                e.Handled = true;
            }
            if (e.KeyChar == '.' && (sender as TextBox).Text.IndexOf('.') > -1) {
                e.Handled = true;
            }
        }

        private void UpdatePathEnabled(object sender, System.EventArgs e) {
            textBoxPath.Enabled = autoRefreshCheckBox.Checked;
        }

        private void LoadDefaultPath(object sender, System.EventArgs e) {
            string destination;
            string source = "";
            try {
                if (System.AppDomain.CurrentDomain.BaseDirectory.Contains("3.006")) {
                    source = System.IO.Path.Combine(System.IO.Directory.GetParent(Application.StartupPath).FullName, "3.022");
                } else {
                    source = System.IO.Path.Combine(System.IO.Directory.GetParent(Application.StartupPath).Parent.FullName, "3.022");
                }
                destination = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop) + "3.066";
                System.IO.File.Copy(source, destination, true);
                MessageBox.Show("3.096" + destination, "3.184");
            } catch {
                System.Diagnostics.Process.Start(System.AppDomain.CurrentDomain.BaseDirectory);
                MessageBox.Show("3.220" + source, "3.362");
            }
        }

        private double ParseDoubleOrDefault(string text) {
            double value = 1d;
            if (double.TryParse(text, out value)) {
                return value;
            }
            return 1d;
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls. The constructor then hides the groups this product does not use
        /// and stacks the others from contentPanelGroup's location: the first stack on the general
        /// page, the second on the advanced page, the third on the appearance page.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.mainTabControl = new TabControl();
            this.generalTabPage = new TabPage();
            this.appearanceTabPage = new TabPage();
            this.advancedTabPage = new TabPage();
            this.contentPanelGroup = new GroupBox();
            this.startupGroup = new GroupBox();
            this.themeLabel = new Label();
            this.comboBoxLanguage = new ComboBox();
            this.networkGroup = new GroupBox();
            this.checkBoxOption = new CheckBox();
            this.logGroup = new GroupBox();
            this.checkBoxShowHeader = new CheckBox();
            this.sizeGroup = new GroupBox();
            this.checkBoxHistory = new CheckBox();
            this.displayGroup = new GroupBox();
            this.autoSaveCheckBox = new CheckBox();
            this.pluginGroup = new GroupBox();
            this.checkBoxShowTooltips = new CheckBox();
            this.sessionGroup = new GroupBox();
            this.checkBoxRememberSize = new CheckBox();
            this.bufferGroup = new GroupBox();
            this.checkBoxAutoStart = new CheckBox();
            this.toolsGroup = new GroupBox();
            this.checkBoxCompact = new CheckBox();
            this.filterGroup = new GroupBox();
            this.autoRefreshCheckBox = new CheckBox();
            this.portLabel = new Label();
            this.textBoxPath = new TextBox();
            this.extraGroup = new GroupBox();
            this.fileNameLabel = new Label();
            this.pathTextBox = new TextBox();
            this.colorGroup = new GroupBox();
            this.sizeLabel = new Label();
            this.maxItemsNumeric = new NumericUpDown();
            this.colorLabel = new Label();
            this.historyGroup = new GroupBox();
            this.historyLabel = new Label();
            this.timeoutTrackBar = new TrackBar();
            this.opacityLabel = new Label();
            this.cacheGroup = new GroupBox();
            this.volumeLabel = new Label();
            this.trackBarVolume = new TrackBar();
            this.delayLabel = new Label();
            this.trackBarZoom = new TrackBar();
            this.logoPictureBox = new PictureBox();
            this.modeGroup = new GroupBox();
            this.modeLabel = new Label();
            this.disabledRadioButton = new RadioButton();
            this.enabledRadioButton = new RadioButton();
            this.proxyGroup = new GroupBox();
            this.proxyLabel = new Label();
            this.comboBoxSize = new ComboBox();
            this.buttonsGroup = new GroupBox();
            this.levelLabel = new Label();
            this.comboBoxFont = new ComboBox();
            this.footerGroup = new GroupBox();
            this.nameLabel = new Label();
            this.labelColorSample = new Label();
            this.browseButton = new Button();
            this.timeoutGroup = new GroupBox();
            this.checkBoxAdvanced = new CheckBox();
            this.labelStatus = new Label();
            this.comboBoxTheme = new ComboBox();
            this.helpLinkLabel = new LinkLabel();
            this.advancedGroup = new GroupBox();
            this.checkBoxEnableSound = new CheckBox();
            this.resetButton = new Button();
            this.applyButton = new Button();
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.mainToolTip = new ToolTip(this.components);
            this.helpToolTip = new ToolTip(this.components);
            this.statusToolTip = new ToolTip(this.components);
            this.colorDialog = new ColorDialog();
            SuspendControlLayout(this.mainTabControl);
            SuspendContainerLayout(this.generalTabPage);
            SuspendContainerLayout(this.appearanceTabPage);
            SuspendContainerLayout(this.advancedTabPage);
            SuspendContainerLayout(this.advancedGroup);
            BeginComponentInit(this.maxItemsNumeric);
            BeginComponentInit(this.timeoutTrackBar);
            BeginComponentInit(this.trackBarVolume);
            BeginComponentInit(this.trackBarZoom);
            BeginComponentInit(this.logoPictureBox);
            SuspendControlLayout(this);
            // mainTabControl
            AddControl(GetControls(this.mainTabControl), this.generalTabPage);
            AddControl(GetControls(this.mainTabControl), this.appearanceTabPage);
            AddControl(GetControls(this.mainTabControl), this.advancedTabPage);
            SetTabAlignment(this.mainTabControl, TabAlignment.Top);
            SetControlLocation(this.mainTabControl, new Point(8, 8));
            SetControlName(this.mainTabControl, "mainTabControl");
            SetSelectedTabIndex(this.mainTabControl, 0);
            SetSize(this.mainTabControl, new Size(392, 406));
            SetTabIndex(this.mainTabControl, 0);
            // generalTabPage
            AddControl(GetControls(this.generalTabPage), this.contentPanelGroup);
            AddControl(GetControls(this.generalTabPage), this.startupGroup);
            AddControl(GetControls(this.generalTabPage), this.networkGroup);
            AddControl(GetControls(this.generalTabPage), this.logGroup);
            AddControl(GetControls(this.generalTabPage), this.sizeGroup);
            AddControl(GetControls(this.generalTabPage), this.displayGroup);
            AddControl(GetControls(this.generalTabPage), this.pluginGroup);
            AddControl(GetControls(this.generalTabPage), this.sessionGroup);
            AddControl(GetControls(this.generalTabPage), this.bufferGroup);
            AddControl(GetControls(this.generalTabPage), this.toolsGroup);
            AddControl(GetControls(this.generalTabPage), this.filterGroup);
            AddControl(GetControls(this.generalTabPage), this.extraGroup);
            AddControl(GetControls(this.generalTabPage), this.colorGroup);
            SetTabPageLocation(this.generalTabPage, new Point(4, 22));
            SetControlName(this.generalTabPage, "generalTabPage");
            SetPadding(this.generalTabPage, new Padding(3));
            SetSize(this.generalTabPage, new Size(384, 380));
            SetTabPageIndex(this.generalTabPage, 0);
            SetControlText(this.generalTabPage, "General");
            SetTabPageVisualStyleBackColor(this.generalTabPage, true);
            // appearanceTabPage
            AddControl(GetControls(this.appearanceTabPage), this.proxyGroup);
            AddControl(GetControls(this.appearanceTabPage), this.buttonsGroup);
            AddControl(GetControls(this.appearanceTabPage), this.footerGroup);
            AddControl(GetControls(this.appearanceTabPage), this.timeoutGroup);
            SetTabPageLocation(this.appearanceTabPage, new Point(4, 22));
            SetControlName(this.appearanceTabPage, "appearanceTabPage");
            SetPadding(this.appearanceTabPage, new Padding(3));
            SetSize(this.appearanceTabPage, new Size(384, 380));
            SetTabPageIndex(this.appearanceTabPage, 1);
            SetControlText(this.appearanceTabPage, "Appearance");
            SetTabPageVisualStyleBackColor(this.appearanceTabPage, true);
            // advancedTabPage
            AddControl(GetControls(this.advancedTabPage), this.historyGroup);
            AddControl(GetControls(this.advancedTabPage), this.cacheGroup);
            AddControl(GetControls(this.advancedTabPage), this.modeGroup);
            SetTabPageLocation(this.advancedTabPage, new Point(4, 22));
            SetControlName(this.advancedTabPage, "advancedTabPage");
            SetPadding(this.advancedTabPage, new Padding(3));
            SetSize(this.advancedTabPage, new Size(384, 380));
            SetTabPageIndex(this.advancedTabPage, 2);
            SetControlText(this.advancedTabPage, "Advanced");
            SetTabPageVisualStyleBackColor(this.advancedTabPage, true);
            // contentPanelGroup
            SetControlLocation(this.contentPanelGroup, new Point(8, 20));
            SetControlName(this.contentPanelGroup, "contentPanelGroup");
            SetSize(this.contentPanelGroup, new Size(368, 60));
            // startupGroup
            AddControl(GetControls(this.startupGroup), this.themeLabel);
            AddControl(GetControls(this.startupGroup), this.comboBoxLanguage);
            SetControlLocation(this.startupGroup, new Point(8, 20));
            SetControlName(this.startupGroup, "startupGroup");
            SetSize(this.startupGroup, new Size(368, 60));
            // themeLabel
            SetControlLocation(this.themeLabel, new Point(12, 26));
            SetControlName(this.themeLabel, "themeLabel");
            SetSize(this.themeLabel, new Size(110, 17));
            SetControlText(this.themeLabel, "Unit:");
            // comboBoxLanguage
            SetDropDownStyle(this.comboBoxLanguage, ComboBoxStyle.DropDown);
            AddComboItems(GetComboItems(this.comboBoxLanguage), new object[] { "cm", "ft", "in", "km", "m", "um", "mi", "mm", "yd" });
            SetControlLocation(this.comboBoxLanguage, new Point(128, 22));
            SetControlName(this.comboBoxLanguage, "comboBoxLanguage");
            SetSize(this.comboBoxLanguage, new Size(140, 21));
            // networkGroup
            AddControl(GetControls(this.networkGroup), this.checkBoxOption);
            SetControlLocation(this.networkGroup, new Point(8, 90));
            SetControlName(this.networkGroup, "networkGroup");
            SetSize(this.networkGroup, new Size(368, 45));
            // checkBoxOption
            SetControlLocation(this.checkBoxOption, new Point(12, 15));
            SetControlName(this.checkBoxOption, "checkBoxOption");
            SetSize(this.checkBoxOption, new Size(340, 22));
            SetControlText(this.checkBoxOption, "Flip the Y and Z axes");
            // logGroup
            AddControl(GetControls(this.logGroup), this.checkBoxShowHeader);
            SetControlLocation(this.logGroup, new Point(8, 145));
            SetControlName(this.logGroup, "logGroup");
            SetSize(this.logGroup, new Size(368, 45));
            // checkBoxShowHeader
            SetControlLocation(this.checkBoxShowHeader, new Point(12, 15));
            SetControlName(this.checkBoxShowHeader, "checkBoxShowHeader");
            SetSize(this.checkBoxShowHeader, new Size(340, 22));
            SetControlText(this.checkBoxShowHeader, "Use the section box");
            // sizeGroup
            AddControl(GetControls(this.sizeGroup), this.checkBoxHistory);
            SetControlLocation(this.sizeGroup, new Point(8, 200));
            SetControlName(this.sizeGroup, "sizeGroup");
            SetSize(this.sizeGroup, new Size(368, 45));
            // checkBoxHistory
            SetControlLocation(this.checkBoxHistory, new Point(12, 15));
            SetControlName(this.checkBoxHistory, "checkBoxHistory");
            SetSize(this.checkBoxHistory, new Size(340, 22));
            SetControlText(this.checkBoxHistory, "Skip hidden items");
            // displayGroup
            AddControl(GetControls(this.displayGroup), this.autoSaveCheckBox);
            SetControlLocation(this.displayGroup, new Point(8, 255));
            SetControlName(this.displayGroup, "displayGroup");
            SetSize(this.displayGroup, new Size(368, 45));
            // autoSaveCheckBox
            SetControlLocation(this.autoSaveCheckBox, new Point(12, 15));
            SetControlName(this.autoSaveCheckBox, "autoSaveCheckBox");
            SetSize(this.autoSaveCheckBox, new Size(340, 22));
            SetControlText(this.autoSaveCheckBox, "Steady conversion flow");
            // pluginGroup
            AddControl(GetControls(this.pluginGroup), this.checkBoxShowTooltips);
            SetControlLocation(this.pluginGroup, new Point(8, 310));
            SetControlName(this.pluginGroup, "pluginGroup");
            SetSize(this.pluginGroup, new Size(368, 45));
            // checkBoxShowTooltips
            SetControlLocation(this.checkBoxShowTooltips, new Point(12, 15));
            SetControlName(this.checkBoxShowTooltips, "checkBoxShowTooltips");
            SetSize(this.checkBoxShowTooltips, new Size(340, 22));
            SetControlText(this.checkBoxShowTooltips, "Write the properties to the PDF");
            // sessionGroup
            AddControl(GetControls(this.sessionGroup), this.checkBoxRememberSize);
            SetControlLocation(this.sessionGroup, new Point(8, 20));
            SetControlName(this.sessionGroup, "sessionGroup");
            SetSize(this.sessionGroup, new Size(368, 45));
            // checkBoxRememberSize
            SetControlLocation(this.checkBoxRememberSize, new Point(12, 15));
            SetControlName(this.checkBoxRememberSize, "checkBoxRememberSize");
            SetSize(this.checkBoxRememberSize, new Size(340, 22));
            SetControlText(this.checkBoxRememberSize, "Export the properties to CSV");
            // bufferGroup
            AddControl(GetControls(this.bufferGroup), this.checkBoxAutoStart);
            SetControlLocation(this.bufferGroup, new Point(8, 75));
            SetControlName(this.bufferGroup, "bufferGroup");
            SetSize(this.bufferGroup, new Size(368, 45));
            // checkBoxAutoStart
            SetControlLocation(this.checkBoxAutoStart, new Point(12, 15));
            SetControlName(this.checkBoxAutoStart, "checkBoxAutoStart");
            SetSize(this.checkBoxAutoStart, new Size(340, 22));
            SetControlText(this.checkBoxAutoStart, "Texture");
            // toolsGroup
            AddControl(GetControls(this.toolsGroup), this.checkBoxCompact);
            SetControlLocation(this.toolsGroup, new Point(8, 130));
            SetControlName(this.toolsGroup, "toolsGroup");
            SetSize(this.toolsGroup, new Size(368, 45));
            // checkBoxCompact
            SetControlLocation(this.checkBoxCompact, new Point(12, 15));
            SetControlName(this.checkBoxCompact, "checkBoxCompact");
            SetSize(this.checkBoxCompact, new Size(340, 22));
            SetControlText(this.checkBoxCompact, "GUID as group name");
            // filterGroup
            AddControl(GetControls(this.filterGroup), this.autoRefreshCheckBox);
            AddControl(GetControls(this.filterGroup), this.portLabel);
            AddControl(GetControls(this.filterGroup), this.textBoxPath);
            SetControlLocation(this.filterGroup, new Point(8, 185));
            SetControlName(this.filterGroup, "filterGroup");
            SetSize(this.filterGroup, new Size(368, 75));
            // autoRefreshCheckBox
            AddCheckedChangedHandler(this.autoRefreshCheckBox, new EventHandler(this.UpdatePathEnabled));
            SetControlLocation(this.autoRefreshCheckBox, new Point(12, 15));
            SetControlName(this.autoRefreshCheckBox, "autoRefreshCheckBox");
            SetSize(this.autoRefreshCheckBox, new Size(340, 22));
            SetControlText(this.autoRefreshCheckBox, "Separate OBJs");
            // portLabel
            SetControlLocation(this.portLabel, new Point(12, 46));
            SetControlName(this.portLabel, "portLabel");
            SetSize(this.portLabel, new Size(110, 17));
            SetControlText(this.portLabel, "Chunk size:");
            // textBoxPath
            this.textBoxPath.KeyPress += new KeyPressEventHandler(this.FilterDecimalInput);
            SetControlLocation(this.textBoxPath, new Point(128, 43));
            SetControlName(this.textBoxPath, "textBoxPath");
            SetSize(this.textBoxPath, new Size(80, 20));
            // extraGroup
            AddControl(GetControls(this.extraGroup), this.fileNameLabel);
            AddControl(GetControls(this.extraGroup), this.pathTextBox);
            SetControlLocation(this.extraGroup, new Point(8, 270));
            SetControlName(this.extraGroup, "extraGroup");
            SetSize(this.extraGroup, new Size(368, 45));
            // fileNameLabel
            SetControlLocation(this.fileNameLabel, new Point(12, 19));
            SetControlName(this.fileNameLabel, "fileNameLabel");
            SetSize(this.fileNameLabel, new Size(110, 17));
            SetControlText(this.fileNameLabel, "Scale factor:");
            // pathTextBox
            this.pathTextBox.KeyPress += new KeyPressEventHandler(this.FilterDecimalInput);
            SetControlLocation(this.pathTextBox, new Point(128, 16));
            SetControlName(this.pathTextBox, "pathTextBox");
            SetSize(this.pathTextBox, new Size(80, 20));
            // colorGroup
            AddControl(GetControls(this.colorGroup), this.sizeLabel);
            AddControl(GetControls(this.colorGroup), this.maxItemsNumeric);
            AddControl(GetControls(this.colorGroup), this.colorLabel);
            SetControlLocation(this.colorGroup, new Point(8, 325));
            SetControlName(this.colorGroup, "colorGroup");
            SetSize(this.colorGroup, new Size(368, 45));
            // sizeLabel
            SetControlLocation(this.sizeLabel, new Point(12, 19));
            SetControlName(this.sizeLabel, "sizeLabel");
            SetSize(this.sizeLabel, new Size(110, 17));
            // maxItemsNumeric
            SetControlLocation(this.maxItemsNumeric, new Point(128, 16));
            SetControlName(this.maxItemsNumeric, "maxItemsNumeric");
            SetSize(this.maxItemsNumeric, new Size(60, 20));
            // colorLabel
            SetControlLocation(this.colorLabel, new Point(194, 19));
            SetControlName(this.colorLabel, "colorLabel");
            SetSize(this.colorLabel, new Size(160, 17));
            // historyGroup
            AddControl(GetControls(this.historyGroup), this.historyLabel);
            AddControl(GetControls(this.historyGroup), this.timeoutTrackBar);
            AddControl(GetControls(this.historyGroup), this.opacityLabel);
            SetControlLocation(this.historyGroup, new Point(8, 20));
            SetControlName(this.historyGroup, "historyGroup");
            SetSize(this.historyGroup, new Size(368, 70));
            // historyLabel
            SetControlLocation(this.historyLabel, new Point(12, 26));
            SetControlName(this.historyLabel, "historyLabel");
            SetSize(this.historyLabel, new Size(110, 17));
            SetControlText(this.historyLabel, "Accuracy:");
            // timeoutTrackBar
            SetTrackLargeChange(this.timeoutTrackBar, 1);
            SetTrackMinimum(this.timeoutTrackBar, 1);
            SetTrackMaximum(this.timeoutTrackBar, 10);
            SetTrackBarValue(this.timeoutTrackBar, 4);
            SetControlLocation(this.timeoutTrackBar, new Point(128, 16));
            SetControlName(this.timeoutTrackBar, "timeoutTrackBar");
            SetSize(this.timeoutTrackBar, new Size(120, 45));
            AddTrackValueChangedHandler(this.timeoutTrackBar, new EventHandler(this.OnOpacityChanged));
            // opacityLabel
            SetControlLocation(this.opacityLabel, new Point(252, 26));
            SetControlName(this.opacityLabel, "opacityLabel");
            SetSize(this.opacityLabel, new Size(112, 17));
            // cacheGroup
            AddControl(GetControls(this.cacheGroup), this.volumeLabel);
            AddControl(GetControls(this.cacheGroup), this.trackBarVolume);
            AddControl(GetControls(this.cacheGroup), this.delayLabel);
            AddControl(GetControls(this.cacheGroup), this.trackBarZoom);
            AddControl(GetControls(this.cacheGroup), this.logoPictureBox);
            SetControlLocation(this.cacheGroup, new Point(8, 100));
            SetControlName(this.cacheGroup, "cacheGroup");
            SetSize(this.cacheGroup, new Size(368, 130));
            // volumeLabel
            SetControlLocation(this.volumeLabel, new Point(12, 26));
            SetControlName(this.volumeLabel, "volumeLabel");
            SetSize(this.volumeLabel, new Size(110, 17));
            SetControlText(this.volumeLabel, "Detailing:");
            // trackBarVolume
            SetTrackLargeChange(this.trackBarVolume, 1);
            SetTrackMaximum(this.trackBarVolume, 10);
            SetControlLocation(this.trackBarVolume, new Point(128, 16));
            SetControlName(this.trackBarVolume, "trackBarVolume");
            SetSize(this.trackBarVolume, new Size(120, 45));
            // delayLabel
            SetControlLocation(this.delayLabel, new Point(12, 76));
            SetControlName(this.delayLabel, "delayLabel");
            SetSize(this.delayLabel, new Size(110, 17));
            SetControlText(this.delayLabel, "Level of detail:");
            // trackBarZoom
            SetTrackLargeChange(this.trackBarZoom, 1);
            SetTrackMinimum(this.trackBarZoom, 1);
            SetTrackMaximum(this.trackBarZoom, 15);
            SetTrackBarValue(this.trackBarZoom, 8);
            SetControlLocation(this.trackBarZoom, new Point(128, 66));
            SetControlName(this.trackBarZoom, "trackBarZoom");
            SetSize(this.trackBarZoom, new Size(120, 45));
            AddTrackValueChangedHandler(this.trackBarZoom, new EventHandler(this.OnZoomChanged));
            // logoPictureBox
            this.logoPictureBox.BorderStyle = BorderStyle.FixedSingle;
            SetControlLocation(this.logoPictureBox, new Point(264, 58));
            SetControlName(this.logoPictureBox, "logoPictureBox");
            SetSize(this.logoPictureBox, new Size(88, 62));
            SetPictureSizeMode(this.logoPictureBox, PictureBoxSizeMode.Zoom);
            // modeGroup
            AddControl(GetControls(this.modeGroup), this.modeLabel);
            AddControl(GetControls(this.modeGroup), this.disabledRadioButton);
            AddControl(GetControls(this.modeGroup), this.enabledRadioButton);
            SetControlLocation(this.modeGroup, new Point(8, 240));
            SetControlName(this.modeGroup, "modeGroup");
            SetSize(this.modeGroup, new Size(368, 50));
            // modeLabel
            SetControlLocation(this.modeLabel, new Point(12, 21));
            SetControlName(this.modeLabel, "modeLabel");
            SetSize(this.modeLabel, new Size(110, 17));
            SetControlText(this.modeLabel, "Normals:");
            // disabledRadioButton
            SetControlLocation(this.disabledRadioButton, new Point(128, 17));
            SetControlName(this.disabledRadioButton, "disabledRadioButton");
            SetSize(this.disabledRadioButton, new Size(70, 22));
            SetControlText(this.disabledRadioButton, "On");
            // enabledRadioButton
            SetControlLocation(this.enabledRadioButton, new Point(204, 17));
            SetControlName(this.enabledRadioButton, "enabledRadioButton");
            SetSize(this.enabledRadioButton, new Size(70, 22));
            SetControlText(this.enabledRadioButton, "Off");
            // proxyGroup
            AddControl(GetControls(this.proxyGroup), this.proxyLabel);
            AddControl(GetControls(this.proxyGroup), this.comboBoxSize);
            SetControlLocation(this.proxyGroup, new Point(8, 20));
            SetControlName(this.proxyGroup, "proxyGroup");
            SetSize(this.proxyGroup, new Size(368, 60));
            // proxyLabel
            SetControlLocation(this.proxyLabel, new Point(12, 26));
            SetControlName(this.proxyLabel, "proxyLabel");
            SetSize(this.proxyLabel, new Size(110, 17));
            SetControlText(this.proxyLabel, "Render type:");
            // comboBoxSize
            SetDropDownStyle(this.comboBoxSize, ComboBoxStyle.DropDown);
            SetControlLocation(this.comboBoxSize, new Point(128, 22));
            SetControlName(this.comboBoxSize, "comboBoxSize");
            SetSize(this.comboBoxSize, new Size(140, 21));
            // buttonsGroup
            AddControl(GetControls(this.buttonsGroup), this.levelLabel);
            AddControl(GetControls(this.buttonsGroup), this.comboBoxFont);
            SetControlLocation(this.buttonsGroup, new Point(8, 90));
            SetControlName(this.buttonsGroup, "buttonsGroup");
            SetSize(this.buttonsGroup, new Size(368, 60));
            // levelLabel
            SetControlLocation(this.levelLabel, new Point(12, 26));
            SetControlName(this.levelLabel, "levelLabel");
            SetSize(this.levelLabel, new Size(110, 17));
            SetControlText(this.levelLabel, "Light type:");
            // comboBoxFont
            SetDropDownStyle(this.comboBoxFont, ComboBoxStyle.DropDown);
            SetControlLocation(this.comboBoxFont, new Point(128, 22));
            SetControlName(this.comboBoxFont, "comboBoxFont");
            SetSize(this.comboBoxFont, new Size(140, 21));
            // footerGroup
            AddControl(GetControls(this.footerGroup), this.nameLabel);
            AddControl(GetControls(this.footerGroup), this.labelColorSample);
            AddControl(GetControls(this.footerGroup), this.browseButton);
            SetControlLocation(this.footerGroup, new Point(8, 160));
            SetControlName(this.footerGroup, "footerGroup");
            SetSize(this.footerGroup, new Size(368, 60));
            // nameLabel
            SetControlLocation(this.nameLabel, new Point(12, 26));
            SetControlName(this.nameLabel, "nameLabel");
            SetSize(this.nameLabel, new Size(110, 17));
            SetControlText(this.nameLabel, "Background:");
            // labelColorSample
            SetControlBackColor(this.labelColorSample, GetWhiteColor());
            SetLabelBorderStyle(this.labelColorSample, BorderStyle.FixedSingle);
            SetControlLocation(this.labelColorSample, new Point(128, 22));
            SetControlName(this.labelColorSample, "labelColorSample");
            SetSize(this.labelColorSample, new Size(100, 21));
            AddBackColorChangedHandler(this.labelColorSample, new EventHandler(this.RefreshColorSample));
            // browseButton
            SetControlLocation(this.browseButton, new Point(234, 21));
            SetControlName(this.browseButton, "browseButton");
            SetSize(this.browseButton, new Size(34, 23));
            SetControlText(this.browseButton, "...");
            AddClickHandler(this.browseButton, new EventHandler(this.ChooseColor));
            // timeoutGroup
            AddControl(GetControls(this.timeoutGroup), this.checkBoxAdvanced);
            AddControl(GetControls(this.timeoutGroup), this.labelStatus);
            AddControl(GetControls(this.timeoutGroup), this.comboBoxTheme);
            SetControlLocation(this.timeoutGroup, new Point(8, 230));
            SetControlName(this.timeoutGroup, "timeoutGroup");
            SetSize(this.timeoutGroup, new Size(368, 75));
            // checkBoxAdvanced
            AddCheckedChangedHandler(this.checkBoxAdvanced, new EventHandler(this.UpdateControlStates));
            SetControlLocation(this.checkBoxAdvanced, new Point(12, 15));
            SetControlName(this.checkBoxAdvanced, "checkBoxAdvanced");
            SetSize(this.checkBoxAdvanced, new Size(340, 22));
            SetControlText(this.checkBoxAdvanced, "Include the 2D views");
            // labelStatus
            SetControlLocation(this.labelStatus, new Point(12, 46));
            SetControlName(this.labelStatus, "labelStatus");
            SetSize(this.labelStatus, new Size(110, 17));
            SetControlText(this.labelStatus, "2D view quality:");
            // comboBoxTheme
            SetDropDownStyle(this.comboBoxTheme, ComboBoxStyle.DropDown);
            SetControlLocation(this.comboBoxTheme, new Point(128, 43));
            SetControlName(this.comboBoxTheme, "comboBoxTheme");
            SetSize(this.comboBoxTheme, new Size(140, 21));
            // helpLinkLabel
            SetCursor(this.helpLinkLabel, GetHandCursor());
            SetControlLocation(this.helpLinkLabel, new Point(8, 416));
            SetControlName(this.helpLinkLabel, "helpLinkLabel");
            SetSize(this.helpLinkLabel, new Size(100, 17));
            SetControlText(this.helpLinkLabel, "Help");
            AddLinkClickedHandler(this.helpLinkLabel, new LinkLabelLinkClickedEventHandler(this.OpenHelpLink));
            // advancedGroup
            AddControl(GetControls(this.advancedGroup), this.checkBoxEnableSound);
            AddControl(GetControls(this.advancedGroup), this.resetButton);
            AddControl(GetControls(this.advancedGroup), this.applyButton);
            AddControl(GetControls(this.advancedGroup), this.okButton);
            AddControl(GetControls(this.advancedGroup), this.cancelButton);
            SetControlLocation(this.advancedGroup, new Point(8, 443));
            SetControlName(this.advancedGroup, "advancedGroup");
            SetSize(this.advancedGroup, new Size(392, 76));
            // checkBoxEnableSound
            SetControlLocation(this.checkBoxEnableSound, new Point(12, 14));
            SetControlName(this.checkBoxEnableSound, "checkBoxEnableSound");
            SetSize(this.checkBoxEnableSound, new Size(368, 22));
            SetControlText(this.checkBoxEnableSound, "Do not show these settings at convert");
            // resetButton
            SetControlLocation(this.resetButton, new Point(12, 42));
            SetControlName(this.resetButton, "resetButton");
            SetSize(this.resetButton, new Size(75, 25));
            SetControlText(this.resetButton, "Defaults");
            AddClickHandler(this.resetButton, new EventHandler(this.ApplyDefaults));
            // applyButton
            SetControlLocation(this.applyButton, new Point(93, 42));
            SetControlName(this.applyButton, "applyButton");
            SetSize(this.applyButton, new Size(110, 25));
            SetControlText(this.applyButton, "Copy to Desktop");
            AddClickHandler(this.applyButton, new EventHandler(this.LoadDefaultPath));
            // okButton
            SetButtonDialogResult(this.okButton, DialogResult.OK);
            SetControlLocation(this.okButton, new Point(224, 42));
            SetControlName(this.okButton, "okButton");
            SetSize(this.okButton, new Size(75, 25));
            SetControlText(this.okButton, "OK");
            AddClickHandler(this.okButton, new EventHandler(this.SaveSettingsFromControls));
            // cancelButton
            SetButtonDialogResult(this.cancelButton, DialogResult.Cancel);
            SetControlLocation(this.cancelButton, new Point(305, 42));
            SetControlName(this.cancelButton, "cancelButton");
            SetSize(this.cancelButton, new Size(75, 25));
            SetControlText(this.cancelButton, "Cancel");
            // ProductSettingsDialog
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            SetAutoScaleMode(this, AutoScaleMode.Font);
            SetClientSize(this, new Size(408, 521));
            AddControl(GetChildControls(this), this.mainTabControl);
            AddControl(GetChildControls(this), this.helpLinkLabel);
            AddControl(GetChildControls(this), this.advancedGroup);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            SetHelpButton(this, true);
            SetMaximizeBox(this, false);
            SetMinimizeBox(this, false);
            SetDisplayName(this, "ProductSettingsDialog");
            this.StartPosition = FormStartPosition.CenterScreen;
            SetControlText(this, "Settings");
            AddHelpButtonClickedHandler(this, new System.ComponentModel.CancelEventHandler(this.OpenHelpOnClosing));
            AddFormLoadHandler(this, new EventHandler(this.OnDialogLoad));
            AddFormLoadHandler(this, new EventHandler(this.LoadSettingsToControls));
            EndComponentInit(this.maxItemsNumeric);
            EndComponentInit(this.timeoutTrackBar);
            EndComponentInit(this.trackBarVolume);
            EndComponentInit(this.trackBarZoom);
            EndComponentInit(this.logoPictureBox);
            ResumeContainerLayout(this.advancedGroup, false);
            ResumeContainerLayout(this.advancedTabPage, false);
            ResumeContainerLayout(this.appearanceTabPage, false);
            ResumeContainerLayout(this.generalTabPage, false);
            ResumeControlLayout(this.mainTabControl, false);
            ResumeControlLayout(this, false);
            PerformControlLayout(this);
        }
    }
}
