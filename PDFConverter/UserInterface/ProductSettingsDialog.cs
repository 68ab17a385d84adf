/*
 * Settings dialog for the conversion options, built on the Windows Forms designer layout, that
 * moves stored values from Properties.Settings.Default into its controls and writes them back. The
 * constructor chooses which option groups are shown and stacks them at runtime from one anchor
 * point, which overrides the designer positions. LoadSettingsToControls and
 * SaveSettingsFromControls take event-handler signatures and mirror each other setting by setting.
 * Saving persists the settings first and only then calls ApplyConfiguration.
 */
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
        private GroupBox steadyFlowGroup;
        private CheckBox steadyFlowCheckBox;
        private GroupBox yzFlipGroup;
        private CheckBox checkBoxYZFlip;
        private GroupBox sectionBoxGroup;
        private CheckBox checkBoxSectionBox;
        private ToolTip mainToolTip;
        private GroupBox unitGroup;
        private Label unitLabel;
        private ComboBox comboBoxUnit;
        private TabPage appearanceTabPage;
        private GroupBox contentPanelGroup;
        private PictureBox lodPreviewPictureBox;
        private ToolTip helpToolTip;
        private CheckBox checkBoxDontShowAtConvert;
        private Button copyToDesktopButton;
        private Button cancelButton;
        private Button okButton;
        private GroupBox dialogButtonsGroup;
        private LinkLabel helpLinkLabel;
        private GroupBox detailGroup;
        private TrackBar trackBarDetailing;
        private Label detailingLabel;
        private GroupBox accuracyGroup;
        private Label accuracyLabel;
        private GroupBox colorGroup;
        private Label colorLabel;
        private Label sizeLabel;
        private NumericUpDown maxItemsNumeric;
        private GroupBox normalsGroup;
        private RadioButton normalsOffRadioButton;
        private Label normalsLabel;
        private RadioButton normalsOnRadioButton;
        private GroupBox textureGroup;
        private CheckBox checkBoxTexture;
        private GroupBox propCsvExportGroup;
        private CheckBox checkBoxPropCsvExport;
        private ToolTip statusToolTip;
        private ColorDialog colorDialog;
        private GroupBox propertyToPdfGroup;
        private CheckBox checkBoxPropertyToPdf;
        private TabPage advancedTabPage;
        private GroupBox views2dGroup;
        private Label label2dViewQuality;
        private ComboBox comboBox2dViewQuality;
        private CheckBox checkBoxInclude2dViews;
        private GroupBox backgroundGroup;
        private Label labelColorSample;
        private Button chooseColorButton;
        private Label backgroundLabel;
        private GroupBox lightTypeGroup;
        private Label lightTypeLabel;
        private ComboBox comboBoxLightType;
        private GroupBox renderTypeGroup;
        private Label renderTypeLabel;
        private ComboBox comboBoxRenderType;
        private Label chunkSizeLabel;
        private TextBox textBoxChunkSize;
        private CheckBox separateObjsCheckBox;
        private GroupBox separateObjsGroup;
        private GroupBox skipHiddenGroup;
        private CheckBox checkBoxSkipHidden;
        private Button resetButton;
        private GroupBox scaleFactorGroup;
        private TextBox scaleFactorTextBox;
        private Label scaleFactorLabel;
        private Label lodLabel;
        private TrackBar accuracyTrackBar;
        private Label accuracyLevelLabel;
        private TrackBar trackBarLod;
        private GroupBox guidAsGroupNameGroup;
        private CheckBox checkBoxGuidAsGroupName;

        public ProductSettingsDialog()
        {
            // InitializeComponent creates every control field, so it must run before any line
            // below reads or moves a group; otherwise those fields are still null.
            InitializeComponent();

	        // Vertical gap in pixels between stacked groups and between the footer items.
	        int yOffset = 10;

	        // Every optional group is hidden first, and then only the wanted ones are shown again,
	        // so the final visibility depends only on the second list below. Groups that stay
	        // hidden, such as colorGroup, textureGroup and scaleFactorGroup, still have their
	        // controls loaded and saved, so those stored values pass through unchanged unless
	        // other code alters the controls.
	        contentPanelGroup.Visible = false;
	        accuracyGroup.Visible = false;
	        normalsGroup.Visible = false;
	        unitGroup.Visible = false;
	        yzFlipGroup.Visible = false;
	        sectionBoxGroup.Visible = false;
	        skipHiddenGroup.Visible = false;
	        detailGroup.Visible = false;
	        steadyFlowGroup.Visible = false;
	        colorGroup.Visible = false;
	        propCsvExportGroup.Visible = false;
	        separateObjsGroup.Visible = false;
	        textureGroup.Visible = false;
	        propertyToPdfGroup.Visible = false;
	        scaleFactorGroup.Visible = false;
	        guidAsGroupNameGroup.Visible = false;

	        // The tab control height is set before the footer is placed, because the help link's Y
	        // is computed from it.
	        mainTabControl.Height = 406;
	        Height = 560;

	        unitGroup.Visible = true;
	        yzFlipGroup.Visible = true;
	        sectionBoxGroup.Visible = true;
	        steadyFlowGroup.Visible = true;
	        skipHiddenGroup.Visible = true;
	        accuracyGroup.Visible = true;
	        detailGroup.Visible = true;
	        normalsGroup.Visible = true;
	        propertyToPdfGroup.Visible = true;
	        views2dGroup.Visible = false;

	        #region Controls Position

	        // contentPanelGroup stays hidden but still serves as the anchor: each stack starts at
	        // its location, and each later group is placed at the previous group's Y plus its
	        // Height plus yOffset. For example, if the anchor is at Y 6 and unitGroup is 50 high,
	        // yzFlipGroup lands at 66.
	        unitGroup.Location = new Point(contentPanelGroup.Location.X, contentPanelGroup.Location.Y);
	        yzFlipGroup.Location = new Point(contentPanelGroup.Location.X, (unitGroup.Location.Y + unitGroup.Height + yOffset));
	        
	        sectionBoxGroup.Location = new Point(contentPanelGroup.Location.X, (yzFlipGroup.Location.Y + yzFlipGroup.Height + yOffset));
	        // Only the Y is recomputed here; X stays at the designer value instead of the anchor's
	        // X.
	        skipHiddenGroup.Location = new Point(skipHiddenGroup.Location.X, (sectionBoxGroup.Location.Y + sectionBoxGroup.Height + yOffset));
	        steadyFlowGroup.Location = new Point(contentPanelGroup.Location.X, (skipHiddenGroup.Location.Y + skipHiddenGroup.Height + yOffset));
	        propertyToPdfGroup.Location = new Point(contentPanelGroup.Location.X, steadyFlowGroup.Location.Y + steadyFlowGroup.Height + yOffset);

	        // The second stack starts again at the anchor's Y rather than below the first stack.
	        accuracyGroup.Location = new Point(contentPanelGroup.Location.X, contentPanelGroup.Location.Y);
	        detailGroup.Location = new Point(contentPanelGroup.Location.X, (accuracyGroup.Location.Y + accuracyGroup.Height + yOffset));
            // Keeps its designer X, as skipHiddenGroup does.
            normalsGroup.Location = new Point(normalsGroup.Location.X, (detailGroup.Location.Y + detailGroup.Height + yOffset));

	        // Third stack. The render type, light type and background groups are positioned here but
	        // their visibility is left as the designer set it.
	        renderTypeGroup.Location = new Point(contentPanelGroup.Location.X, contentPanelGroup.Location.Y);
	        lightTypeGroup.Location = new Point(contentPanelGroup.Location.X, (renderTypeGroup.Location.Y + renderTypeGroup.Height + yOffset));
	        backgroundGroup.Location = new Point(contentPanelGroup.Location.X, (lightTypeGroup.Location.Y + lightTypeGroup.Height + yOffset));

	        // The footer is placed by the tab control's Height rather than its Location, so with
	        // Height 406 and yOffset 10 the link sits at Y 416, and the button group sits below it
	        // by the link's height plus 10.
	        helpLinkLabel.Location = new Point(contentPanelGroup.Location.X, mainTabControl.Height + yOffset);
	        dialogButtonsGroup.Location = new Point(contentPanelGroup.Location.X, (helpLinkLabel.Location.Y + helpLinkLabel.Height + yOffset));

	        #endregion
        }

        private void OnDialogLoad(object sender, EventArgs e)
        {
            // Brings the dialog to the foreground and gives it input focus once it has loaded.
            Activate();
        }

        private void LoadSettingsToControls(object sender, EventArgs e)
        {
	        // Both radio buttons are set from the one stored flag, so exactly one of them ends up
	        // checked whatever state the designer left.
	        normalsOnRadioButton.Checked = Properties.Settings.Default.Normals;
	        normalsOffRadioButton.Checked = !Properties.Settings.Default.Normals;

	        checkBoxDontShowAtConvert.Checked = Properties.Settings.Default.CheckBoxDontShowAtConvert;
	        checkBoxYZFlip.Checked = Properties.Settings.Default.y_z_flip;
	        // Combo boxes are filled through Text, so the stored string is restored as given
	        // rather than through an item index.
	        comboBoxUnit.Text = Properties.Settings.Default.Unit;
	        checkBoxSectionBox.Checked = Properties.Settings.Default.SectionBox;
	        checkBoxSkipHidden.Checked = Properties.Settings.Default.skipHidden;
            // TrackBar.Value throws ArgumentOutOfRangeException when the stored number is outside
            // the bar's Minimum..Maximum, and the same applies to the accuracy and LOD bars below.
            trackBarDetailing.Value = Properties.Settings.Default.Detailing;
	        steadyFlowCheckBox.Checked = Properties.Settings.Default.StadyConversionFlow;
	        checkBoxTexture.Checked = Properties.Settings.Default.Texture;

	        comboBoxRenderType.Text = Properties.Settings.Default.PDFRenderType;
	        comboBoxLightType.Text = Properties.Settings.Default.PdfLightType;
	        checkBoxInclude2dViews.Checked = Properties.Settings.Default.Include2dViews;
            // The sample label's BackColor holds the chosen background colour between load and
            // save; the save routine reads it back from there.
            labelColorSample.BackColor = Properties.Settings.Default.PdfBackGroundColor;
	        comboBox2dViewQuality.Text = Properties.Settings.Default.Pdf2DViewQuality;

	        checkBoxPropertyToPdf.Checked = Properties.Settings.Default.PropertyToPDF;
	        checkBoxPropCsvExport.Checked = Properties.Settings.Default.PropCSVExport;
	        separateObjsCheckBox.Checked = Properties.Settings.Default.SeparateOBJs;
	        checkBoxGuidAsGroupName.Checked = Properties.Settings.Default.isGuidAsGroupName;

	        // The numbers are shown as text using ToString with the current culture, and the save
	        // routine parses them back with ParseDoubleOrDefault.
	        textBoxChunkSize.Text = Properties.Settings.Default.SeparateObjChunkSize.ToString();
	        scaleFactorTextBox.Text = Properties.Settings.Default.OBJScaleFactor.ToString();

            accuracyTrackBar.Value = Properties.Settings.Default.Accuracy;
            // The accuracy label is refreshed by a direct call, so it matches the bar even when
            // the stored value equals the bar's current value and no ValueChanged event is raised.
            UpdateAccuracyLabel(accuracyTrackBar.Value);
            trackBarLod.Value = Properties.Settings.Default.LOD;
            // The LOD preview image is refreshed the same way, from the value now on the bar.
            UpdatePreviewImage(trackBarLod.Value);
        }

        private void SaveSettingsFromControls(object sender, EventArgs e)
        {
            // Every setting the load routine fills is written back here.
            Properties.Settings.Default.Accuracy = accuracyTrackBar.Value;
            // The off radio button is not read, since its state is taken as the inverse of the on
            // button, as it was when loaded.
            Properties.Settings.Default.Normals = normalsOnRadioButton.Checked;
            Properties.Settings.Default.CheckBoxDontShowAtConvert = checkBoxDontShowAtConvert.Checked;
            Properties.Settings.Default.y_z_flip = checkBoxYZFlip.Checked;
            Properties.Settings.Default.Unit = comboBoxUnit.Text;
            Properties.Settings.Default.SectionBox = checkBoxSectionBox.Checked;
            Properties.Settings.Default.skipHidden = checkBoxSkipHidden.Checked;
            Properties.Settings.Default.Detailing = trackBarDetailing.Value;
            Properties.Settings.Default.StadyConversionFlow = steadyFlowCheckBox.Checked;
            Properties.Settings.Default.Texture = checkBoxTexture.Checked;
            Properties.Settings.Default.PDFRenderType = comboBoxRenderType.Text;
            Properties.Settings.Default.LOD = trackBarLod.Value;
            Properties.Settings.Default.PdfLightType = comboBoxLightType.Text;
            Properties.Settings.Default.Include2dViews = checkBoxInclude2dViews.Checked;
            Properties.Settings.Default.PdfBackGroundColor = labelColorSample.BackColor;
            Properties.Settings.Default.Pdf2DViewQuality = comboBox2dViewQuality.Text;
            Properties.Settings.Default.PropertyToPDF = checkBoxPropertyToPdf.Checked;
            Properties.Settings.Default.PropCSVExport = checkBoxPropCsvExport.Checked;
            Properties.Settings.Default.SeparateOBJs = separateObjsCheckBox.Checked;
            Properties.Settings.Default.isGuidAsGroupName = checkBoxGuidAsGroupName.Checked;
            // Free-typed text goes through ParseDoubleOrDefault instead of a plain parse, so the
            // value stored for text that does not parse depends on that helper.
            Properties.Settings.Default.SeparateObjChunkSize = ParseDoubleOrDefault(textBoxChunkSize.Text);
            Properties.Settings.Default.OBJScaleFactor = ParseDoubleOrDefault(scaleFactorTextBox.Text);
            // Save persists the user-scoped settings. It runs before ApplyConfiguration, so the
            // stored values are already in place when the configuration is applied.
            Properties.Settings.Default.Save();
	        ApplyConfiguration();
        }
    }
}
