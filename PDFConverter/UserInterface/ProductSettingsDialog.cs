using System;
using System.Drawing;
using System.Windows.Forms;

namespace UserInterface
{
    public partial class ProductSettingsDialog : Form
    {
        private System.ComponentModel.IContainer components;
        private TabControl mainTabControl;
        private TabPage generalTabPage;
        private GroupBox displayGroup;
        private CheckBox autoSaveCheckBox;
        private GroupBox networkGroup;
        private CheckBox checkBoxOption;
        private GroupBox logGroup;
        private CheckBox checkBoxShowHeader;
        private ToolTip mainToolTip;
        private GroupBox startupGroup;
        private Label themeLabel;
        private ComboBox comboBoxLanguage;
        private TabPage appearanceTabPage;
        private GroupBox contentPanelGroup;
        private PictureBox logoPictureBox;
        private ToolTip helpToolTip;
        private CheckBox checkBoxEnableSound;
        private Button applyButton;
        private Button cancelButton;
        private Button okButton;
        private GroupBox advancedGroup;
        private LinkLabel helpLinkLabel;
        private GroupBox cacheGroup;
        private TrackBar trackBarVolume;
        private Label volumeLabel;
        private GroupBox historyGroup;
        private Label historyLabel;
        private GroupBox colorGroup;
        private Label colorLabel;
        private Label sizeLabel;
        private NumericUpDown maxItemsNumeric;
        private GroupBox modeGroup;
        private RadioButton enabledRadioButton;
        private Label modeLabel;
        private RadioButton disabledRadioButton;
        private GroupBox bufferGroup;
        private CheckBox checkBoxAutoStart;
        private GroupBox sessionGroup;
        private CheckBox checkBoxRememberSize;
        private ToolTip statusToolTip;
        private ColorDialog colorDialog;
        private GroupBox pluginGroup;
        private CheckBox checkBoxShowTooltips;
        private TabPage advancedTabPage;
        private GroupBox timeoutGroup;
        private Label labelStatus;
        private ComboBox comboBoxTheme;
        private CheckBox checkBoxAdvanced;
        private GroupBox footerGroup;
        private Label labelColorSample;
        private Button browseButton;
        private Label nameLabel;
        private GroupBox buttonsGroup;
        private Label levelLabel;
        private ComboBox comboBoxFont;
        private GroupBox proxyGroup;
        private Label proxyLabel;
        private ComboBox comboBoxSize;
        private Label portLabel;
        private TextBox textBoxPath;
        private CheckBox autoRefreshCheckBox;
        private GroupBox filterGroup;
        private GroupBox sizeGroup;
        private CheckBox checkBoxHistory;
        private Button resetButton;
        private GroupBox extraGroup;
        private TextBox pathTextBox;
        private Label fileNameLabel;
        private Label delayLabel;
        private TrackBar timeoutTrackBar;
        private Label opacityLabel;
        private TrackBar trackBarZoom;
        private GroupBox toolsGroup;
        private CheckBox checkBoxCompact;

        /// <summary>
        /// Builds the layout from code after the designer runs: hides every option group, then
        /// shows the ones this dialog uses and stacks them into columns, each 10 pixels below the
        /// one above.
        /// </summary>
        public ProductSettingsDialog()
        {
            InitializeComponent();

	        int yOffset = 10;

	        contentPanelGroup.Visible = false;
	        historyGroup.Visible = false;
	        modeGroup.Visible = false;
	        startupGroup.Visible = false;
	        networkGroup.Visible = false;
	        logGroup.Visible = false;
	        sizeGroup.Visible = false;
	        cacheGroup.Visible = false;
	        displayGroup.Visible = false;
	        colorGroup.Visible = false;
	        sessionGroup.Visible = false;
	        filterGroup.Visible = false;
	        bufferGroup.Visible = false;
	        pluginGroup.Visible = false;
	        extraGroup.Visible = false;
	        toolsGroup.Visible = false;

	        mainTabControl.Height = 406;
	        Height = 560;

	        startupGroup.Visible = true;
	        networkGroup.Visible = true;
	        logGroup.Visible = true;
	        displayGroup.Visible = true;
	        sizeGroup.Visible = true;
	        historyGroup.Visible = true;
	        cacheGroup.Visible = true;
	        modeGroup.Visible = true;
	        pluginGroup.Visible = true;
	        timeoutGroup.Visible = false;

	        #region Controls Position

	        // The first column starts at the hidden contentPanelGroup's origin, so moving that
	        // placeholder in the designer moves the whole stack.
	        startupGroup.Location = new Point(contentPanelGroup.Location.X, contentPanelGroup.Location.Y);
	        // Each group's Y is the previous group's bottom plus yOffset. With the start at Y 20
	        // and a 60-pixel-high group, the next group lands at 90. Reordering these lines breaks
	        // the chain.
	        networkGroup.Location = new Point(contentPanelGroup.Location.X, (startupGroup.Location.Y + startupGroup.Height + yOffset));
	        
	        logGroup.Location = new Point(contentPanelGroup.Location.X, (networkGroup.Location.Y + networkGroup.Height + yOffset));
	        // This group keeps its designer X and takes only its Y from the chain, so it can sit
	        // out of line with its neighbours.
	        sizeGroup.Location = new Point(sizeGroup.Location.X, (logGroup.Location.Y + logGroup.Height + yOffset));
	        displayGroup.Location = new Point(contentPanelGroup.Location.X, (sizeGroup.Location.Y + sizeGroup.Height + yOffset));
	        pluginGroup.Location = new Point(contentPanelGroup.Location.X, displayGroup.Location.Y + displayGroup.Height + yOffset);

	        // Second column, which restarts at the placeholder's Y. Because these groups sit on
	        // other tab pages, the stacks do not overlap.
	        historyGroup.Location = new Point(contentPanelGroup.Location.X, contentPanelGroup.Location.Y);
	        cacheGroup.Location = new Point(contentPanelGroup.Location.X, (historyGroup.Location.Y + historyGroup.Height + yOffset));
            // Keeps its designer X, as sizeGroup does.
            modeGroup.Location = new Point(modeGroup.Location.X, (cacheGroup.Location.Y + cacheGroup.Height + yOffset));

	        // Third stack. The proxy, buttons and footer groups are positioned here but their
	        // visibility is left as the designer set it.
	        proxyGroup.Location = new Point(contentPanelGroup.Location.X, contentPanelGroup.Location.Y);
	        buttonsGroup.Location = new Point(contentPanelGroup.Location.X, (proxyGroup.Location.Y + proxyGroup.Height + yOffset));
	        footerGroup.Location = new Point(contentPanelGroup.Location.X, (buttonsGroup.Location.Y + buttonsGroup.Height + yOffset));

	        // Placed below the tab control, so this depends on mainTabControl.Height having been
	        // set to 406 above. Setting the height after this line would leave the link
	        // overlapping the tabs.
	        helpLinkLabel.Location = new Point(contentPanelGroup.Location.X, mainTabControl.Height + yOffset);
	        advancedGroup.Location = new Point(contentPanelGroup.Location.X, (helpLinkLabel.Location.Y + helpLinkLabel.Height + yOffset));

	        #endregion
        }

        private void OnDialogLoad(object sender, EventArgs e)
        {
            // Brings the dialog to the foreground when it is first shown.
            Activate();
        }

        /// <summary>
        /// Copies every stored setting into its control.
        /// </summary>
        private void LoadSettingsToControls(object sender, EventArgs e)
        {
	        // Both radio buttons are set explicitly, so exactly one of them ends up checked.
	        disabledRadioButton.Checked = Properties.Settings.Default.Normals;
	        enabledRadioButton.Checked = !Properties.Settings.Default.Normals;

	        checkBoxEnableSound.Checked = Properties.Settings.Default.CheckBoxDontShowAtConvert;
	        checkBoxOption.Checked = Properties.Settings.Default.y_z_flip;
	        comboBoxLanguage.Text = Properties.Settings.Default.Unit;
	        checkBoxShowHeader.Checked = Properties.Settings.Default.SectionBox;
	        checkBoxHistory.Checked = Properties.Settings.Default.skipHidden;
            // TrackBar.Value throws ArgumentOutOfRangeException when the stored number is outside
            // the bar's Minimum..Maximum, and the same applies to the opacity and zoom bars below.
            trackBarVolume.Value = Properties.Settings.Default.Detailing;
	        autoSaveCheckBox.Checked = Properties.Settings.Default.StadyConversionFlow;
	        checkBoxAutoStart.Checked = Properties.Settings.Default.Texture;

	        comboBoxSize.Text = Properties.Settings.Default.PDFRenderType;
	        comboBoxFont.Text = Properties.Settings.Default.PdfLightType;
	        checkBoxAdvanced.Checked = Properties.Settings.Default.Include2dViews;
            labelColorSample.BackColor = Properties.Settings.Default.PdfBackGroundColor;
	        comboBoxTheme.Text = Properties.Settings.Default.Pdf2DViewQuality;

	        checkBoxShowTooltips.Checked = Properties.Settings.Default.PropertyToPDF;
	        checkBoxRememberSize.Checked = Properties.Settings.Default.PropCSVExport;
	        autoRefreshCheckBox.Checked = Properties.Settings.Default.SeparateOBJs;
	        checkBoxCompact.Checked = Properties.Settings.Default.isGuidAsGroupName;

	        textBoxPath.Text = Properties.Settings.Default.SeparateObjChunkSize.ToString();
	        pathTextBox.Text = Properties.Settings.Default.OBJScaleFactor.ToString();

            timeoutTrackBar.Value = Properties.Settings.Default.Accuracy;
            // The label and preview are refreshed by hand here with the new values.
            UpdateOpacityLabel(timeoutTrackBar.Value);
            trackBarZoom.Value = Properties.Settings.Default.LOD;
            UpdatePreviewImage(trackBarZoom.Value);
        }

        /// <summary>
        /// Writes the control values back, persists them with Save, and only then calls
        /// ApplyConfiguration, so the applied configuration reads the values just stored.
        /// </summary>
        private void SaveSettingsFromControls(object o, EventArgs s)
        {
            // Every setting the load routine fills is written back here.
            Properties.Settings.Default.Accuracy = timeoutTrackBar.Value;
            Properties.Settings.Default.Normals = disabledRadioButton.Checked;
            Properties.Settings.Default.CheckBoxDontShowAtConvert = checkBoxEnableSound.Checked;
            Properties.Settings.Default.y_z_flip = checkBoxOption.Checked;
            Properties.Settings.Default.Unit = comboBoxLanguage.Text;
            Properties.Settings.Default.SectionBox = checkBoxShowHeader.Checked;
            Properties.Settings.Default.skipHidden = checkBoxHistory.Checked;
            Properties.Settings.Default.Detailing = trackBarVolume.Value;
            Properties.Settings.Default.StadyConversionFlow = autoSaveCheckBox.Checked;
            Properties.Settings.Default.Texture = checkBoxAutoStart.Checked;
            Properties.Settings.Default.PDFRenderType = comboBoxSize.Text;
            Properties.Settings.Default.LOD = trackBarZoom.Value;
            Properties.Settings.Default.PdfLightType = comboBoxFont.Text;
            Properties.Settings.Default.Include2dViews = checkBoxAdvanced.Checked;
            Properties.Settings.Default.PdfBackGroundColor = labelColorSample.BackColor;
            Properties.Settings.Default.Pdf2DViewQuality = comboBoxTheme.Text;
            Properties.Settings.Default.PropertyToPDF = checkBoxShowTooltips.Checked;
            Properties.Settings.Default.PropCSVExport = checkBoxRememberSize.Checked;
            Properties.Settings.Default.SeparateOBJs = autoRefreshCheckBox.Checked;
            Properties.Settings.Default.isGuidAsGroupName = checkBoxCompact.Checked;
            // The text is parsed through ParseDoubleOrDefault rather than double.Parse, so text
            // that is not a number does not throw from this handler.
            Properties.Settings.Default.SeparateObjChunkSize = ParseDoubleOrDefault(textBoxPath.Text);
            Properties.Settings.Default.OBJScaleFactor = ParseDoubleOrDefault(pathTextBox.Text);
            Properties.Settings.Default.Save();
	        ApplyConfiguration();
        }
    }
}
