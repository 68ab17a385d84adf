namespace UserInterface {
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    public partial class ProductSettingsDialog : Form {

        private void ApplyDefaults(object sender, System.EventArgs e) {
            normalsOffRadioButton.Checked = true;
            accuracyTrackBar.Value = 4;
            checkBoxDontShowAtConvert.Checked = false;
            checkBoxYZFlip.Checked = false;
            comboBoxUnit.Text = "2.628";
            checkBoxSectionBox.Checked = false;
            checkBoxSkipHidden.Checked = false;
            trackBarDetailing.Value = 0;
            steadyFlowCheckBox.Checked = false;
            maxItemsNumeric.Value = 25;
            checkBoxTexture.Checked = true;
            checkBoxPropCsvExport.Checked = false;
            comboBoxRenderType.Text = "2.656";
            checkBoxGuidAsGroupName.Checked = false;
            trackBarLod.Value = 8;
            comboBoxLightType.Text = "2.670";
            checkBoxInclude2dViews.Checked = false;
            labelColorSample.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            comboBox2dViewQuality.Text = "2.712";
            checkBoxPropertyToPdf.Checked = false;
            separateObjsCheckBox.Checked = false;
            textBoxChunkSize.Text = "2.722";
            scaleFactorTextBox.Text = "2.730";
        }

        private void OnLodChanged(object sender, System.EventArgs e) {
            this.UpdatePreviewImage(trackBarLod.Value);
        }

        private void UpdatePreviewImage(int lod) {
            switch (lod) {
            case 1:
            case 2:
            case 3:
                lodPreviewPictureBox.Image = Scanner.Scan_A;
                break;
            case 4:
            case 5:
            case 6:
                lodPreviewPictureBox.Image = Scanner.Scan_B;
                break;
            case 9:
            case 10:
            case 12:
                lodPreviewPictureBox.Image = Scanner.Scan_B_WithPdfImage;
                break;
            case 13:
            case 14:
            case 15:
                lodPreviewPictureBox.Image = Scanner.Scan_C;
                break;
            case 7:
            case 8:
            case 11:
            default:
                lodPreviewPictureBox.Image = Scanner.Scan_A_WithPdfImage;
                break;
            }
        }

        private void OnAccuracyChanged(object sender, System.EventArgs e) {
            this.UpdateAccuracyLabel(accuracyTrackBar.Value);
        }

        private void UpdateAccuracyLabel(int value) {
            string level;
            if (value < 3) {
                accuracyTrackBar.Value = 3;
                value = 3;
            }
            if (value == 3) {
                level = "2.770";
            } else if (value <= 6) {
                level = "2.736";
            } else {
                level = "2.798";
            }
            accuracyLevelLabel.Text = "2.828" + value.ToString() + "2.860" + level;
        }

        private void OpenHelpOnHelpButton(object sender, System.ComponentModel.CancelEventArgs e) {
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

        private void Update2dViewQualityEnabled(object sender, System.EventArgs e) {
            if (checkBoxInclude2dViews.Checked) {
                comboBox2dViewQuality.Enabled = true;
                label2dViewQuality.Enabled = true;
            } else {
                comboBox2dViewQuality.Enabled = false;
                label2dViewQuality.Enabled = false;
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

        private void UpdateChunkSizeEnabled(object sender, System.EventArgs e) {
            textBoxChunkSize.Enabled = separateObjsCheckBox.Checked;
        }

        private void CopyFileToDesktop(object sender, System.EventArgs e) {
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
            this.unitGroup = new GroupBox();
            this.unitLabel = new Label();
            this.comboBoxUnit = new ComboBox();
            this.yzFlipGroup = new GroupBox();
            this.checkBoxYZFlip = new CheckBox();
            this.sectionBoxGroup = new GroupBox();
            this.checkBoxSectionBox = new CheckBox();
            this.skipHiddenGroup = new GroupBox();
            this.checkBoxSkipHidden = new CheckBox();
            this.steadyFlowGroup = new GroupBox();
            this.steadyFlowCheckBox = new CheckBox();
            this.propertyToPdfGroup = new GroupBox();
            this.checkBoxPropertyToPdf = new CheckBox();
            this.propCsvExportGroup = new GroupBox();
            this.checkBoxPropCsvExport = new CheckBox();
            this.textureGroup = new GroupBox();
            this.checkBoxTexture = new CheckBox();
            this.guidAsGroupNameGroup = new GroupBox();
            this.checkBoxGuidAsGroupName = new CheckBox();
            this.separateObjsGroup = new GroupBox();
            this.separateObjsCheckBox = new CheckBox();
            this.chunkSizeLabel = new Label();
            this.textBoxChunkSize = new TextBox();
            this.scaleFactorGroup = new GroupBox();
            this.scaleFactorLabel = new Label();
            this.scaleFactorTextBox = new TextBox();
            this.colorGroup = new GroupBox();
            this.sizeLabel = new Label();
            this.maxItemsNumeric = new NumericUpDown();
            this.colorLabel = new Label();
            this.accuracyGroup = new GroupBox();
            this.accuracyLabel = new Label();
            this.accuracyTrackBar = new TrackBar();
            this.accuracyLevelLabel = new Label();
            this.detailGroup = new GroupBox();
            this.detailingLabel = new Label();
            this.trackBarDetailing = new TrackBar();
            this.lodLabel = new Label();
            this.trackBarLod = new TrackBar();
            this.lodPreviewPictureBox = new PictureBox();
            this.normalsGroup = new GroupBox();
            this.normalsLabel = new Label();
            this.normalsOnRadioButton = new RadioButton();
            this.normalsOffRadioButton = new RadioButton();
            this.renderTypeGroup = new GroupBox();
            this.renderTypeLabel = new Label();
            this.comboBoxRenderType = new ComboBox();
            this.lightTypeGroup = new GroupBox();
            this.lightTypeLabel = new Label();
            this.comboBoxLightType = new ComboBox();
            this.backgroundGroup = new GroupBox();
            this.backgroundLabel = new Label();
            this.labelColorSample = new Label();
            this.chooseColorButton = new Button();
            this.views2dGroup = new GroupBox();
            this.checkBoxInclude2dViews = new CheckBox();
            this.label2dViewQuality = new Label();
            this.comboBox2dViewQuality = new ComboBox();
            this.helpLinkLabel = new LinkLabel();
            this.dialogButtonsGroup = new GroupBox();
            this.checkBoxDontShowAtConvert = new CheckBox();
            this.resetButton = new Button();
            this.copyToDesktopButton = new Button();
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.mainToolTip = new ToolTip(this.components);
            this.helpToolTip = new ToolTip(this.components);
            this.statusToolTip = new ToolTip(this.components);
            this.colorDialog = new ColorDialog();
            SuspendControlLayout(this.mainTabControl);
            SuspendControlLayout(this.generalTabPage);
            SuspendControlLayout(this.appearanceTabPage);
            SuspendControlLayout(this.advancedTabPage);
            SuspendControlLayout(this.dialogButtonsGroup);
            BeginComponentInit(this.maxItemsNumeric);
            BeginComponentInit(this.accuracyTrackBar);
            BeginComponentInit(this.trackBarDetailing);
            BeginComponentInit(this.trackBarLod);
            BeginComponentInit(this.lodPreviewPictureBox);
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
            AddControl(GetControls(this.generalTabPage), this.unitGroup);
            AddControl(GetControls(this.generalTabPage), this.yzFlipGroup);
            AddControl(GetControls(this.generalTabPage), this.sectionBoxGroup);
            AddControl(GetControls(this.generalTabPage), this.skipHiddenGroup);
            AddControl(GetControls(this.generalTabPage), this.steadyFlowGroup);
            AddControl(GetControls(this.generalTabPage), this.propertyToPdfGroup);
            AddControl(GetControls(this.generalTabPage), this.propCsvExportGroup);
            AddControl(GetControls(this.generalTabPage), this.textureGroup);
            AddControl(GetControls(this.generalTabPage), this.guidAsGroupNameGroup);
            AddControl(GetControls(this.generalTabPage), this.separateObjsGroup);
            AddControl(GetControls(this.generalTabPage), this.scaleFactorGroup);
            AddControl(GetControls(this.generalTabPage), this.colorGroup);
            SetTabPageLocation(this.generalTabPage, new Point(4, 22));
            SetControlName(this.generalTabPage, "generalTabPage");
            SetPadding(this.generalTabPage, new Padding(3));
            SetSize(this.generalTabPage, new Size(384, 380));
            SetTabPageIndex(this.generalTabPage, 0);
            SetControlText(this.generalTabPage, "General");
            SetTabPageVisualStyleBackColor(this.generalTabPage, true);
            // appearanceTabPage
            AddControl(GetControls(this.appearanceTabPage), this.renderTypeGroup);
            AddControl(GetControls(this.appearanceTabPage), this.lightTypeGroup);
            AddControl(GetControls(this.appearanceTabPage), this.backgroundGroup);
            AddControl(GetControls(this.appearanceTabPage), this.views2dGroup);
            SetTabPageLocation(this.appearanceTabPage, new Point(4, 22));
            SetControlName(this.appearanceTabPage, "appearanceTabPage");
            SetPadding(this.appearanceTabPage, new Padding(3));
            SetSize(this.appearanceTabPage, new Size(384, 380));
            SetTabPageIndex(this.appearanceTabPage, 1);
            SetControlText(this.appearanceTabPage, "Appearance");
            SetTabPageVisualStyleBackColor(this.appearanceTabPage, true);
            // advancedTabPage
            AddControl(GetControls(this.advancedTabPage), this.accuracyGroup);
            AddControl(GetControls(this.advancedTabPage), this.detailGroup);
            AddControl(GetControls(this.advancedTabPage), this.normalsGroup);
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
            // unitGroup
            AddControl(GetControls(this.unitGroup), this.unitLabel);
            AddControl(GetControls(this.unitGroup), this.comboBoxUnit);
            SetControlLocation(this.unitGroup, new Point(8, 20));
            SetControlName(this.unitGroup, "startupGroup");
            SetSize(this.unitGroup, new Size(368, 60));
            // unitLabel
            SetControlLocation(this.unitLabel, new Point(12, 26));
            SetControlName(this.unitLabel, "themeLabel");
            SetSize(this.unitLabel, new Size(110, 17));
            SetControlText(this.unitLabel, "Unit:");
            // comboBoxUnit
            SetDropDownStyle(this.comboBoxUnit, ComboBoxStyle.DropDown);
            AddComboItems(GetComboItems(this.comboBoxUnit), new object[] { "cm", "ft", "in", "km", "m", "um", "mi", "mm", "yd" });
            SetControlLocation(this.comboBoxUnit, new Point(128, 22));
            SetControlName(this.comboBoxUnit, "comboBoxLanguage");
            SetSize(this.comboBoxUnit, new Size(140, 21));
            // yzFlipGroup
            AddControl(GetControls(this.yzFlipGroup), this.checkBoxYZFlip);
            SetControlLocation(this.yzFlipGroup, new Point(8, 90));
            SetControlName(this.yzFlipGroup, "networkGroup");
            SetSize(this.yzFlipGroup, new Size(368, 45));
            // checkBoxYZFlip
            SetControlLocation(this.checkBoxYZFlip, new Point(12, 15));
            SetControlName(this.checkBoxYZFlip, "checkBoxOption");
            SetSize(this.checkBoxYZFlip, new Size(340, 22));
            SetControlText(this.checkBoxYZFlip, "Flip the Y and Z axes");
            // sectionBoxGroup
            AddControl(GetControls(this.sectionBoxGroup), this.checkBoxSectionBox);
            SetControlLocation(this.sectionBoxGroup, new Point(8, 145));
            SetControlName(this.sectionBoxGroup, "logGroup");
            SetSize(this.sectionBoxGroup, new Size(368, 45));
            // checkBoxSectionBox
            SetControlLocation(this.checkBoxSectionBox, new Point(12, 15));
            SetControlName(this.checkBoxSectionBox, "checkBoxShowHeader");
            SetSize(this.checkBoxSectionBox, new Size(340, 22));
            SetControlText(this.checkBoxSectionBox, "Use the section box");
            // skipHiddenGroup
            AddControl(GetControls(this.skipHiddenGroup), this.checkBoxSkipHidden);
            SetControlLocation(this.skipHiddenGroup, new Point(8, 200));
            SetControlName(this.skipHiddenGroup, "sizeGroup");
            SetSize(this.skipHiddenGroup, new Size(368, 45));
            // checkBoxSkipHidden
            SetControlLocation(this.checkBoxSkipHidden, new Point(12, 15));
            SetControlName(this.checkBoxSkipHidden, "checkBoxHistory");
            SetSize(this.checkBoxSkipHidden, new Size(340, 22));
            SetControlText(this.checkBoxSkipHidden, "Skip hidden items");
            // steadyFlowGroup
            AddControl(GetControls(this.steadyFlowGroup), this.steadyFlowCheckBox);
            SetControlLocation(this.steadyFlowGroup, new Point(8, 255));
            SetControlName(this.steadyFlowGroup, "displayGroup");
            SetSize(this.steadyFlowGroup, new Size(368, 45));
            // steadyFlowCheckBox
            SetControlLocation(this.steadyFlowCheckBox, new Point(12, 15));
            SetControlName(this.steadyFlowCheckBox, "autoSaveCheckBox");
            SetSize(this.steadyFlowCheckBox, new Size(340, 22));
            SetControlText(this.steadyFlowCheckBox, "Steady conversion flow");
            // propertyToPdfGroup
            AddControl(GetControls(this.propertyToPdfGroup), this.checkBoxPropertyToPdf);
            SetControlLocation(this.propertyToPdfGroup, new Point(8, 310));
            SetControlName(this.propertyToPdfGroup, "pluginGroup");
            SetSize(this.propertyToPdfGroup, new Size(368, 45));
            // checkBoxPropertyToPdf
            SetControlLocation(this.checkBoxPropertyToPdf, new Point(12, 15));
            SetControlName(this.checkBoxPropertyToPdf, "checkBoxShowTooltips");
            SetSize(this.checkBoxPropertyToPdf, new Size(340, 22));
            SetControlText(this.checkBoxPropertyToPdf, "Write the properties to the PDF");
            // propCsvExportGroup
            AddControl(GetControls(this.propCsvExportGroup), this.checkBoxPropCsvExport);
            SetControlLocation(this.propCsvExportGroup, new Point(8, 20));
            SetControlName(this.propCsvExportGroup, "sessionGroup");
            SetSize(this.propCsvExportGroup, new Size(368, 45));
            // checkBoxPropCsvExport
            SetControlLocation(this.checkBoxPropCsvExport, new Point(12, 15));
            SetControlName(this.checkBoxPropCsvExport, "checkBoxRememberSize");
            SetSize(this.checkBoxPropCsvExport, new Size(340, 22));
            SetControlText(this.checkBoxPropCsvExport, "Export the properties to CSV");
            // textureGroup
            AddControl(GetControls(this.textureGroup), this.checkBoxTexture);
            SetControlLocation(this.textureGroup, new Point(8, 75));
            SetControlName(this.textureGroup, "bufferGroup");
            SetSize(this.textureGroup, new Size(368, 45));
            // checkBoxTexture
            SetControlLocation(this.checkBoxTexture, new Point(12, 15));
            SetControlName(this.checkBoxTexture, "checkBoxAutoStart");
            SetSize(this.checkBoxTexture, new Size(340, 22));
            SetControlText(this.checkBoxTexture, "Texture");
            // guidAsGroupNameGroup
            AddControl(GetControls(this.guidAsGroupNameGroup), this.checkBoxGuidAsGroupName);
            SetControlLocation(this.guidAsGroupNameGroup, new Point(8, 130));
            SetControlName(this.guidAsGroupNameGroup, "toolsGroup");
            SetSize(this.guidAsGroupNameGroup, new Size(368, 45));
            // checkBoxGuidAsGroupName
            SetControlLocation(this.checkBoxGuidAsGroupName, new Point(12, 15));
            SetControlName(this.checkBoxGuidAsGroupName, "checkBoxCompact");
            SetSize(this.checkBoxGuidAsGroupName, new Size(340, 22));
            SetControlText(this.checkBoxGuidAsGroupName, "GUID as group name");
            // separateObjsGroup
            AddControl(GetControls(this.separateObjsGroup), this.separateObjsCheckBox);
            AddControl(GetControls(this.separateObjsGroup), this.chunkSizeLabel);
            AddControl(GetControls(this.separateObjsGroup), this.textBoxChunkSize);
            SetControlLocation(this.separateObjsGroup, new Point(8, 185));
            SetControlName(this.separateObjsGroup, "filterGroup");
            SetSize(this.separateObjsGroup, new Size(368, 75));
            // separateObjsCheckBox
            AddCheckedChangedHandler(this.separateObjsCheckBox, new EventHandler(this.UpdateChunkSizeEnabled));
            SetControlLocation(this.separateObjsCheckBox, new Point(12, 15));
            SetControlName(this.separateObjsCheckBox, "autoRefreshCheckBox");
            SetSize(this.separateObjsCheckBox, new Size(340, 22));
            SetControlText(this.separateObjsCheckBox, "Separate OBJs");
            // chunkSizeLabel
            SetControlLocation(this.chunkSizeLabel, new Point(12, 46));
            SetControlName(this.chunkSizeLabel, "portLabel");
            SetSize(this.chunkSizeLabel, new Size(110, 17));
            SetControlText(this.chunkSizeLabel, "Chunk size:");
            // textBoxChunkSize
            this.textBoxChunkSize.KeyPress += new KeyPressEventHandler(this.FilterDecimalInput);
            SetControlLocation(this.textBoxChunkSize, new Point(128, 43));
            SetControlName(this.textBoxChunkSize, "textBoxPath");
            SetSize(this.textBoxChunkSize, new Size(80, 20));
            // scaleFactorGroup
            AddControl(GetControls(this.scaleFactorGroup), this.scaleFactorLabel);
            AddControl(GetControls(this.scaleFactorGroup), this.scaleFactorTextBox);
            SetControlLocation(this.scaleFactorGroup, new Point(8, 270));
            SetControlName(this.scaleFactorGroup, "extraGroup");
            SetSize(this.scaleFactorGroup, new Size(368, 45));
            // scaleFactorLabel
            SetControlLocation(this.scaleFactorLabel, new Point(12, 19));
            SetControlName(this.scaleFactorLabel, "fileNameLabel");
            SetSize(this.scaleFactorLabel, new Size(110, 17));
            SetControlText(this.scaleFactorLabel, "Scale factor:");
            // scaleFactorTextBox
            this.scaleFactorTextBox.KeyPress += new KeyPressEventHandler(this.FilterDecimalInput);
            SetControlLocation(this.scaleFactorTextBox, new Point(128, 16));
            SetControlName(this.scaleFactorTextBox, "pathTextBox");
            SetSize(this.scaleFactorTextBox, new Size(80, 20));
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
            // accuracyGroup
            AddControl(GetControls(this.accuracyGroup), this.accuracyLabel);
            AddControl(GetControls(this.accuracyGroup), this.accuracyTrackBar);
            AddControl(GetControls(this.accuracyGroup), this.accuracyLevelLabel);
            SetControlLocation(this.accuracyGroup, new Point(8, 20));
            SetControlName(this.accuracyGroup, "historyGroup");
            SetSize(this.accuracyGroup, new Size(368, 70));
            // accuracyLabel
            SetControlLocation(this.accuracyLabel, new Point(12, 26));
            SetControlName(this.accuracyLabel, "historyLabel");
            SetSize(this.accuracyLabel, new Size(110, 17));
            SetControlText(this.accuracyLabel, "Accuracy:");
            // accuracyTrackBar
            SetTrackLargeChange(this.accuracyTrackBar, 1);
            SetTrackMinimum(this.accuracyTrackBar, 1);
            SetTrackMaximum(this.accuracyTrackBar, 10);
            SetTrackBarValue(this.accuracyTrackBar, 4);
            SetControlLocation(this.accuracyTrackBar, new Point(128, 16));
            SetControlName(this.accuracyTrackBar, "timeoutTrackBar");
            SetSize(this.accuracyTrackBar, new Size(120, 45));
            AddTrackValueChangedHandler(this.accuracyTrackBar, new EventHandler(this.OnAccuracyChanged));
            // accuracyLevelLabel
            SetControlLocation(this.accuracyLevelLabel, new Point(252, 26));
            SetControlName(this.accuracyLevelLabel, "opacityLabel");
            SetSize(this.accuracyLevelLabel, new Size(112, 17));
            // detailGroup
            AddControl(GetControls(this.detailGroup), this.detailingLabel);
            AddControl(GetControls(this.detailGroup), this.trackBarDetailing);
            AddControl(GetControls(this.detailGroup), this.lodLabel);
            AddControl(GetControls(this.detailGroup), this.trackBarLod);
            AddControl(GetControls(this.detailGroup), this.lodPreviewPictureBox);
            SetControlLocation(this.detailGroup, new Point(8, 100));
            SetControlName(this.detailGroup, "cacheGroup");
            SetSize(this.detailGroup, new Size(368, 130));
            // detailingLabel
            SetControlLocation(this.detailingLabel, new Point(12, 26));
            SetControlName(this.detailingLabel, "volumeLabel");
            SetSize(this.detailingLabel, new Size(110, 17));
            SetControlText(this.detailingLabel, "Detailing:");
            // trackBarDetailing
            SetTrackLargeChange(this.trackBarDetailing, 1);
            SetTrackMaximum(this.trackBarDetailing, 10);
            SetControlLocation(this.trackBarDetailing, new Point(128, 16));
            SetControlName(this.trackBarDetailing, "trackBarVolume");
            SetSize(this.trackBarDetailing, new Size(120, 45));
            // lodLabel
            SetControlLocation(this.lodLabel, new Point(12, 76));
            SetControlName(this.lodLabel, "delayLabel");
            SetSize(this.lodLabel, new Size(110, 17));
            SetControlText(this.lodLabel, "Level of detail:");
            // trackBarLod
            SetTrackLargeChange(this.trackBarLod, 1);
            SetTrackMinimum(this.trackBarLod, 1);
            SetTrackMaximum(this.trackBarLod, 15);
            SetTrackBarValue(this.trackBarLod, 8);
            SetControlLocation(this.trackBarLod, new Point(128, 66));
            SetControlName(this.trackBarLod, "trackBarZoom");
            SetSize(this.trackBarLod, new Size(120, 45));
            AddTrackValueChangedHandler(this.trackBarLod, new EventHandler(this.OnLodChanged));
            // lodPreviewPictureBox
            this.lodPreviewPictureBox.BorderStyle = BorderStyle.FixedSingle;
            SetControlLocation(this.lodPreviewPictureBox, new Point(264, 58));
            SetControlName(this.lodPreviewPictureBox, "logoPictureBox");
            SetSize(this.lodPreviewPictureBox, new Size(88, 62));
            SetPictureSizeMode(this.lodPreviewPictureBox, PictureBoxSizeMode.Zoom);
            // normalsGroup
            AddControl(GetControls(this.normalsGroup), this.normalsLabel);
            AddControl(GetControls(this.normalsGroup), this.normalsOnRadioButton);
            AddControl(GetControls(this.normalsGroup), this.normalsOffRadioButton);
            SetControlLocation(this.normalsGroup, new Point(8, 240));
            SetControlName(this.normalsGroup, "modeGroup");
            SetSize(this.normalsGroup, new Size(368, 50));
            // normalsLabel
            SetControlLocation(this.normalsLabel, new Point(12, 21));
            SetControlName(this.normalsLabel, "modeLabel");
            SetSize(this.normalsLabel, new Size(110, 17));
            SetControlText(this.normalsLabel, "Normals:");
            // normalsOnRadioButton
            SetControlLocation(this.normalsOnRadioButton, new Point(128, 17));
            SetControlName(this.normalsOnRadioButton, "disabledRadioButton");
            SetSize(this.normalsOnRadioButton, new Size(70, 22));
            SetControlText(this.normalsOnRadioButton, "On");
            // normalsOffRadioButton
            SetControlLocation(this.normalsOffRadioButton, new Point(204, 17));
            SetControlName(this.normalsOffRadioButton, "enabledRadioButton");
            SetSize(this.normalsOffRadioButton, new Size(70, 22));
            SetControlText(this.normalsOffRadioButton, "Off");
            // renderTypeGroup
            AddControl(GetControls(this.renderTypeGroup), this.renderTypeLabel);
            AddControl(GetControls(this.renderTypeGroup), this.comboBoxRenderType);
            SetControlLocation(this.renderTypeGroup, new Point(8, 20));
            SetControlName(this.renderTypeGroup, "proxyGroup");
            SetSize(this.renderTypeGroup, new Size(368, 60));
            // renderTypeLabel
            SetControlLocation(this.renderTypeLabel, new Point(12, 26));
            SetControlName(this.renderTypeLabel, "proxyLabel");
            SetSize(this.renderTypeLabel, new Size(110, 17));
            SetControlText(this.renderTypeLabel, "Render type:");
            // comboBoxRenderType
            SetDropDownStyle(this.comboBoxRenderType, ComboBoxStyle.DropDown);
            SetControlLocation(this.comboBoxRenderType, new Point(128, 22));
            SetControlName(this.comboBoxRenderType, "comboBoxSize");
            SetSize(this.comboBoxRenderType, new Size(140, 21));
            // lightTypeGroup
            AddControl(GetControls(this.lightTypeGroup), this.lightTypeLabel);
            AddControl(GetControls(this.lightTypeGroup), this.comboBoxLightType);
            SetControlLocation(this.lightTypeGroup, new Point(8, 90));
            SetControlName(this.lightTypeGroup, "buttonsGroup");
            SetSize(this.lightTypeGroup, new Size(368, 60));
            // lightTypeLabel
            SetControlLocation(this.lightTypeLabel, new Point(12, 26));
            SetControlName(this.lightTypeLabel, "levelLabel");
            SetSize(this.lightTypeLabel, new Size(110, 17));
            SetControlText(this.lightTypeLabel, "Light type:");
            // comboBoxLightType
            SetDropDownStyle(this.comboBoxLightType, ComboBoxStyle.DropDown);
            SetControlLocation(this.comboBoxLightType, new Point(128, 22));
            SetControlName(this.comboBoxLightType, "comboBoxFont");
            SetSize(this.comboBoxLightType, new Size(140, 21));
            // backgroundGroup
            AddControl(GetControls(this.backgroundGroup), this.backgroundLabel);
            AddControl(GetControls(this.backgroundGroup), this.labelColorSample);
            AddControl(GetControls(this.backgroundGroup), this.chooseColorButton);
            SetControlLocation(this.backgroundGroup, new Point(8, 160));
            SetControlName(this.backgroundGroup, "footerGroup");
            SetSize(this.backgroundGroup, new Size(368, 60));
            // backgroundLabel
            SetControlLocation(this.backgroundLabel, new Point(12, 26));
            SetControlName(this.backgroundLabel, "nameLabel");
            SetSize(this.backgroundLabel, new Size(110, 17));
            SetControlText(this.backgroundLabel, "Background:");
            // labelColorSample
            SetControlBackColor(this.labelColorSample, GetWhiteColor());
            SetLabelBorderStyle(this.labelColorSample, BorderStyle.FixedSingle);
            SetControlLocation(this.labelColorSample, new Point(128, 22));
            SetControlName(this.labelColorSample, "labelColorSample");
            SetSize(this.labelColorSample, new Size(100, 21));
            AddBackColorChangedHandler(this.labelColorSample, new EventHandler(this.RefreshColorSample));
            // chooseColorButton
            SetControlLocation(this.chooseColorButton, new Point(234, 21));
            SetControlName(this.chooseColorButton, "browseButton");
            SetSize(this.chooseColorButton, new Size(34, 23));
            SetControlText(this.chooseColorButton, "...");
            AddClickHandler(this.chooseColorButton, new EventHandler(this.ChooseColor));
            // views2dGroup
            AddControl(GetControls(this.views2dGroup), this.checkBoxInclude2dViews);
            AddControl(GetControls(this.views2dGroup), this.label2dViewQuality);
            AddControl(GetControls(this.views2dGroup), this.comboBox2dViewQuality);
            SetControlLocation(this.views2dGroup, new Point(8, 230));
            SetControlName(this.views2dGroup, "timeoutGroup");
            SetSize(this.views2dGroup, new Size(368, 75));
            // checkBoxInclude2dViews
            AddCheckedChangedHandler(this.checkBoxInclude2dViews, new EventHandler(this.Update2dViewQualityEnabled));
            SetControlLocation(this.checkBoxInclude2dViews, new Point(12, 15));
            SetControlName(this.checkBoxInclude2dViews, "checkBoxAdvanced");
            SetSize(this.checkBoxInclude2dViews, new Size(340, 22));
            SetControlText(this.checkBoxInclude2dViews, "Include the 2D views");
            // label2dViewQuality
            SetControlLocation(this.label2dViewQuality, new Point(12, 46));
            SetControlName(this.label2dViewQuality, "labelStatus");
            SetSize(this.label2dViewQuality, new Size(110, 17));
            SetControlText(this.label2dViewQuality, "2D view quality:");
            // comboBox2dViewQuality
            SetDropDownStyle(this.comboBox2dViewQuality, ComboBoxStyle.DropDown);
            SetControlLocation(this.comboBox2dViewQuality, new Point(128, 43));
            SetControlName(this.comboBox2dViewQuality, "comboBoxTheme");
            SetSize(this.comboBox2dViewQuality, new Size(140, 21));
            // helpLinkLabel
            SetCursor(this.helpLinkLabel, GetHandCursor());
            SetControlLocation(this.helpLinkLabel, new Point(8, 416));
            SetControlName(this.helpLinkLabel, "helpLinkLabel");
            SetSize(this.helpLinkLabel, new Size(100, 17));
            SetControlText(this.helpLinkLabel, "Help");
            AddLinkClickedHandler(this.helpLinkLabel, new LinkLabelLinkClickedEventHandler(this.OpenHelpLink));
            // dialogButtonsGroup
            AddControl(GetControls(this.dialogButtonsGroup), this.checkBoxDontShowAtConvert);
            AddControl(GetControls(this.dialogButtonsGroup), this.resetButton);
            AddControl(GetControls(this.dialogButtonsGroup), this.copyToDesktopButton);
            AddControl(GetControls(this.dialogButtonsGroup), this.okButton);
            AddControl(GetControls(this.dialogButtonsGroup), this.cancelButton);
            SetControlLocation(this.dialogButtonsGroup, new Point(8, 443));
            SetControlName(this.dialogButtonsGroup, "advancedGroup");
            SetSize(this.dialogButtonsGroup, new Size(392, 76));
            // checkBoxDontShowAtConvert
            SetControlLocation(this.checkBoxDontShowAtConvert, new Point(12, 14));
            SetControlName(this.checkBoxDontShowAtConvert, "checkBoxEnableSound");
            SetSize(this.checkBoxDontShowAtConvert, new Size(368, 22));
            SetControlText(this.checkBoxDontShowAtConvert, "Do not show these settings at convert");
            // resetButton
            SetControlLocation(this.resetButton, new Point(12, 42));
            SetControlName(this.resetButton, "resetButton");
            SetSize(this.resetButton, new Size(75, 25));
            SetControlText(this.resetButton, "Defaults");
            AddClickHandler(this.resetButton, new EventHandler(this.ApplyDefaults));
            // copyToDesktopButton
            SetControlLocation(this.copyToDesktopButton, new Point(93, 42));
            SetControlName(this.copyToDesktopButton, "applyButton");
            SetSize(this.copyToDesktopButton, new Size(110, 25));
            SetControlText(this.copyToDesktopButton, "Copy to Desktop");
            AddClickHandler(this.copyToDesktopButton, new EventHandler(this.CopyFileToDesktop));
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
            AddControl(GetControls(this), this.mainTabControl);
            AddControl(GetControls(this), this.helpLinkLabel);
            AddControl(GetControls(this), this.dialogButtonsGroup);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            SetHelpButton(this, true);
            SetMaximizeBox(this, false);
            SetMinimizeBox(this, false);
            SetControlName(this, "ProductSettingsDialog");
            this.StartPosition = FormStartPosition.CenterScreen;
            SetControlText(this, "Settings");
            AddHelpButtonClickedHandler(this, new System.ComponentModel.CancelEventHandler(this.OpenHelpOnHelpButton));
            AddFormLoadHandler(this, new EventHandler(this.OnDialogLoad));
            AddFormLoadHandler(this, new EventHandler(this.LoadSettingsToControls));
            EndComponentInit(this.maxItemsNumeric);
            EndComponentInit(this.accuracyTrackBar);
            EndComponentInit(this.trackBarDetailing);
            EndComponentInit(this.trackBarLod);
            EndComponentInit(this.lodPreviewPictureBox);
            ResumeControlLayout(this.dialogButtonsGroup, false);
            ResumeControlLayout(this.advancedTabPage, false);
            ResumeControlLayout(this.appearanceTabPage, false);
            ResumeControlLayout(this.generalTabPage, false);
            ResumeControlLayout(this.mainTabControl, false);
            ResumeControlLayout(this, false);
            PerformControlLayout(this);
        }
    }
}
