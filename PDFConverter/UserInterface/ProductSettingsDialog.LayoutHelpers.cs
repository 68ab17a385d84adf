/*
 * Static helpers that take loosely typed object arguments, cast each one to the expected WinForms,
 * IO or resource type, and forward to a single framework call, so that path handling, file
 * copying, message boxes, resource lookups and the dialog's control setup all go through one-line
 * calls. Every cast is unchecked, so an argument of the wrong type throws InvalidCastException and
 * a null argument fails on member access, not at the call site. For layout code,
 * SuspendControlLayout and BeginComponentInit come before the property setters, and the matching
 * ResumeControlLayout or PerformControlLayout and EndComponentInit come after them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using System.Dynamic;

namespace UserInterface
{
    public partial class ProductSettingsDialog : Form
    {
		/// <summary>
		/// Returns a DirectoryInfo boxed as object, or null when the path is a root, so callers
		/// that cast the result must allow for null.
		/// </summary>
		internal static object GetParentDirectory(object path)
		{
			return Directory.GetParent((string)path);
		}

		/// <summary>
		/// Uses the object overload of string.Concat, where a null argument counts as empty and
		/// non-strings are turned into text with ToString, unlike JoinStrings, which throws on
		/// non-string input.
		/// </summary>
		internal static object ConcatObjects(object first, object second)
		{
			return string.Concat(first, second);
		}

		/// <summary>
		/// Returns a string, not a DirectoryInfo; for example "C:\a\b.txt" gives "C:\a", and a root
		/// path gives null.
		/// </summary>
		internal static object GetDirectoryPath(object path)
		{
			return Path.GetDirectoryName((string)path);
		}

		internal static object GetSpecialFolderPath(Environment.SpecialFolder folder)
		{
			return Environment.GetFolderPath(folder);
		}

		/// <summary>
		/// Both arguments must be strings or null; a null string is treated as empty.
		/// </summary>
		internal static object JoinStrings(object first, object second)
		{
			return string.Concat((string)first, (string)second);
		}

		/// <summary>
		/// When overwrite is false and the destination already exists, File.Copy throws IOException
		/// and leaves the existing file unchanged.
		/// </summary>
		internal static void CopyFile(object source, object destination, bool overwrite)
		{
			File.Copy((string)source, (string)destination, overwrite);
		}

		/// <summary>
		/// Blocks until the user closes the box and returns the button pressed, which is OK for
		/// this single-button form.
		/// </summary>
		internal static DialogResult ShowMessageWithCaption(object text, object caption)
		{
			return MessageBox.Show((string)text, (string)caption);
		}

		internal static DialogResult ShowMessage(object text)
		{
			return MessageBox.Show((string)text);
		}

		internal static void DisposeObject(object disposable)
		{
			((IDisposable)disposable).Dispose();
		}

		/// <summary>
		/// Can call the protected Dispose(bool) because this helper is a member of
		/// ProductSettingsDialog; passing false skips the managed-resource branch of the dialog's
		/// own Dispose.
		/// </summary>
		internal static void DisposeForm(object form, bool disposing)
		{
			((ProductSettingsDialog)form).Dispose(disposing);
		}

		internal static Type ResolveType(RuntimeTypeHandle handle)
		{
			return Type.GetTypeFromHandle(handle);
		}

		/// <summary>
		/// Must be balanced by ResumeControlLayout on the same control, or layout stays suspended
		/// and later size or dock changes are not applied.
		/// </summary>
		internal static void SuspendControlLayout(object control)
		{
			((Control)control).SuspendLayout();
		}

		/// <summary>
		/// Pairs with EndComponentInit; between the two calls, components such as NumericUpDown and
		/// TrackBar delay checking their ranges, so setters may run in any order.
		/// </summary>
		internal static void BeginComponentInit(object component)
		{
			((ISupportInitialize)component).BeginInit();
		}

		internal static void SetTabAlignment(object tabControl, TabAlignment alignment)
		{
			((TabControl)tabControl).Alignment = alignment;
		}

		internal static object GetControls(object control)
		{
			return ((Control)control).Controls;
		}

		internal static void AddControl(object controls, object control)
		{
			((Control.ControlCollection)controls).Add((Control)control);
		}

		internal static void SetDock(object control, DockStyle dock)
		{
			((Control)control).Dock = dock;
		}

		internal static void SetFont(object control, object font)
		{
			((Control)control).Font = (Font)font;
		}

		internal static void SetHotTrack(object tabControl, bool hotTrack)
		{
			((TabControl)tabControl).HotTrack = hotTrack;
		}

		internal static void SetImeMode(object control, ImeMode imeMode)
		{
			((Control)control).ImeMode = imeMode;
		}

		internal static void SetMultiline(object tabControl, bool multiline)
		{
			((TabControl)tabControl).Multiline = multiline;
		}

		internal static void SetControlName(object control, object name)
		{
			((Control)control).Name = (string)name;
		}

		/// <summary>
		/// Values below -1 throw ArgumentOutOfRangeException; -1 clears the selection.
		/// </summary>
		internal static void SetSelectedTabIndex(object tabControl, int index)
		{
			((TabControl)tabControl).SelectedIndex = index;
		}

		internal static void SetSize(object control, Size size)
		{
			((Control)control).Size = size;
		}

		internal static void SetTabIndex(object control, int index)
		{
			((Control)control).TabIndex = index;
		}

		internal static void SetTabPageLocation(object tabPage, Point location)
		{
			((TabPage)tabPage).Location = location;
		}

		internal static void SetPadding(object control, Padding padding)
		{
			((Control)control).Padding = padding;
		}

		internal static void SetTabPageIndex(object tabPage, int index)
		{
			((TabPage)tabPage).TabIndex = index;
		}

		internal static void SetTabPageVisualStyleBackColor(object tabPage, bool useVisualStyle)
		{
			((TabPage)tabPage).UseVisualStyleBackColor = useVisualStyle;
		}

		internal static void SetGroupBoxTabStop(object groupBox, bool tabStop)
		{
			((GroupBox)groupBox).TabStop = tabStop;
		}

		internal static void SetAutoSize(object control, bool autoSize)
		{
			((Control)control).AutoSize = autoSize;
		}

		internal static void SetRadioTabStop(object radioButton, bool tabStop)
		{
			((RadioButton)radioButton).TabStop = tabStop;
		}

		internal static void SetButtonVisualStyleBackColor(object button, bool useVisualStyle)
		{
			((ButtonBase)button).UseVisualStyleBackColor = useVisualStyle;
		}

		/// <summary>
		/// A negative increment throws ArgumentOutOfRangeException.
		/// </summary>
		internal static void SetIncrement(object upDown, decimal increment)
		{
			((NumericUpDown)upDown).Increment = increment;
		}

		/// <summary>
		/// When not inside BeginInit/EndInit, a maximum below the current Minimum also lowers
		/// Minimum to match, and Value is clamped into the new range.
		/// </summary>
		internal static void SetNumericMaximum(object upDown, decimal maximum)
		{
			((NumericUpDown)upDown).Maximum = maximum;
		}

		internal static void ApplyToolTip(object toolTip, object control, object caption)
		{
			((ToolTip)toolTip).SetToolTip((Control)control, (string)caption);
		}

		/// <summary>
		/// A negative value throws ArgumentOutOfRangeException.
		/// </summary>
		internal static void SetTrackLargeChange(object trackBar, int largeChange)
		{
			((TrackBar)trackBar).LargeChange = largeChange;
		}

		internal static void SetRightToLeft(object control, RightToLeft rightToLeft)
		{
			((Control)control).RightToLeft = rightToLeft;
		}

		internal static Color GetWhiteSmokeColor()
		{
			return Color.WhiteSmoke;
		}

		internal static object GetHandCursor()
		{
			return Cursors.Hand;
		}

		internal static void SetCursor(object control, object cursor)
		{
			((Control)control).Cursor = (Cursor)cursor;
		}

		/// <summary>
		/// Outside BeginInit/EndInit, a minimum above Maximum raises Maximum to the same number;
		/// for example, Minimum 10 with Maximum 5 leaves both at 10.
		/// </summary>
		internal static void SetTrackMinimum(object trackBar, int minimum)
		{
			((TrackBar)trackBar).Minimum = minimum;
		}

		/// <summary>
		/// Each call adds another subscription, so adding the same handler twice makes it run twice
		/// per change.
		/// </summary>
		internal static void AddTrackValueChangedHandler(object trackBar, object handler)
		{
			((TrackBar)trackBar).ValueChanged += (EventHandler)handler;
		}

		internal static void SetTrackMaximum(object trackBar, int maximum)
		{
			((TrackBar)trackBar).Maximum = maximum;
		}

		/// <summary>
		/// Returns null when no resource has that name; the caller casts the result, for example to
		/// an Image or Icon.
		/// </summary>
		internal static object GetResourceObject(object resources, object name)
		{
			return ((ResourceManager)resources).GetObject((string)name);
		}

		internal static void SetPictureSizeMode(object pictureBox, PictureBoxSizeMode sizeMode)
		{
			((PictureBox)pictureBox).SizeMode = sizeMode;
		}

		internal static void SetPictureTabIndex(object pictureBox, int index)
		{
			((PictureBox)pictureBox).TabIndex = index;
		}

		internal static void SetPictureTabStop(object pictureBox, bool tabStop)
		{
			((PictureBox)pictureBox).TabStop = tabStop;
		}

		internal static Color GetTransparentColor()
		{
			return Color.Transparent;
		}

		/// <summary>
		/// Adding a handler does not raise CheckedChanged; the handler first runs on the next
		/// change.
		/// </summary>
		internal static void AddCheckedChangedHandler(object checkBox, object handler)
		{
			((CheckBox)checkBox).CheckedChanged += (EventHandler)handler;
		}

		internal static object GetResourceString(object resources, object name)
		{
			return ((ResourceManager)resources).GetString((string)name);
		}

		internal static void AddClickHandler(object control, object handler)
		{
			((Control)control).Click += (EventHandler)handler;
		}

		internal static void SetDropDownStyle(object comboBox, ComboBoxStyle style)
		{
			((ComboBox)comboBox).DropDownStyle = style;
		}

		internal static void SetFormattingEnabled(object listControl, bool enabled)
		{
			((ListControl)listControl).FormattingEnabled = enabled;
		}

		internal static object GetComboItems(object comboBox)
		{
			return ((ComboBox)comboBox).Items;
		}

		/// <summary>
		/// Values must be an object[]; a string[] is accepted through array covariance, but a List
		/// or other collection type throws InvalidCastException.
		/// </summary>
		internal static void AddComboItems(object items, object values)
		{
			((ComboBox.ObjectCollection)items).AddRange((object[])values);
		}

		/// <summary>
		/// CheckStateChanged also fires when the box moves into or out of the Indeterminate state,
		/// which CheckedChanged alone may not report.
		/// </summary>
		internal static void AddCheckStateChangedHandler(object checkBox, object handler)
		{
			((CheckBox)checkBox).CheckStateChanged += (EventHandler)handler;
		}

		internal static Color GetWhiteColor()
		{
			return Color.White;
		}

		internal static void SetLabelBorderStyle(object label, BorderStyle borderStyle)
		{
			((Label)label).BorderStyle = borderStyle;
		}

		internal static void AddBackColorChangedHandler(object control, object handler)
		{
			((Control)control).BackColorChanged += (EventHandler)handler;
		}

		internal static object GetBundledResource()
		{
			// Returns whatever the generated resource accessor yields; the result goes to casting
			// setters such as SetButtonImage.
			return UserInterface.Properties.Resources.nDxCo7uJ7S();
		}

		internal static void SetButtonImage(object button, object image)
		{
			((ButtonBase)button).Image = (Image)image;
		}

		internal static Color GetActiveCaptionColor()
		{
			// A system color that follows the user's theme, so the shown shade can differ between
			// machines.
			return SystemColors.ActiveCaption;
		}

		internal static void SetButtonDialogResult(object button, DialogResult result)
		{
			((Button)button).DialogResult = result;
		}

		internal static void SetLinkLabelTabStop(object linkLabel, bool tabStop)
		{
			((LinkLabel)linkLabel).TabStop = tabStop;
		}

		/// <summary>
		/// The handler must be a LinkLabelLinkClickedEventHandler, not a plain EventHandler, or the
		/// cast throws.
		/// </summary>
		internal static void AddLinkClickedHandler(object linkLabel, object handler)
		{
			((LinkLabel)linkLabel).LinkClicked += (LinkLabelLinkClickedEventHandler)handler;
		}

		internal static void SetAutoScaleMode(object container, AutoScaleMode mode)
		{
			((ContainerControl)container).AutoScaleMode = mode;
		}

		/// <summary>
		/// Sets the size of the area inside the borders and title bar, so the outer form size grows
		/// by the frame thickness.
		/// </summary>
		internal static void SetClientSize(object form, Size size)
		{
			((Form)form).ClientSize = size;
		}

		internal static void SetHelpButton(object form, bool helpButton)
		{
			((Form)form).HelpButton = helpButton;
		}

		internal static void SetIcon(object form, object icon)
		{
			((Form)form).Icon = (Icon)icon;
		}

		internal static void SetMaximizeBox(object form, bool maximizeBox)
		{
			((Form)form).MaximizeBox = maximizeBox;
		}

		internal static void SetMinimizeBox(object form, bool minimizeBox)
		{
			((Form)form).MinimizeBox = minimizeBox;
		}

		/// <summary>
		/// The handler gets a CancelEventArgs; setting Cancel to true stops the help cursor from
		/// appearing.
		/// </summary>
		internal static void AddHelpButtonClickedHandler(object form, object handler)
		{
			((Form)form).HelpButtonClicked += (CancelEventHandler)handler;
		}

		internal static void AddFormLoadHandler(object form, object handler)
		{
			((Form)form).Load += (EventHandler)handler;
		}

		/// <summary>
		/// Passing true applies any layout requests that built up while layout was suspended; false
		/// only resumes layout, and PerformControlLayout can then force a pass.
		/// </summary>
		internal static void ResumeControlLayout(object control, bool performLayout)
		{
			((Control)control).ResumeLayout(performLayout);
		}

		internal static void PerformControlLayout(object control)
		{
			((Control)control).PerformLayout();
		}

		/// <summary>
		/// Finishes the initialization begun by BeginComponentInit, at which point range-dependent
		/// properties are checked together.
		/// </summary>
		internal static void EndComponentInit(object component)
		{
			((ISupportInitialize)component).EndInit();
		}
	}
}
