/*
 * Starts the Windows Forms app: turns on visual styles, sets text rendering, then runs a Help form
 * until it closes.
 */
using System;

namespace Launcher
{
	internal static class Program
	{
		[STAThread]
		private static void Main()
		{
			ApplyVisualStyles();
			// This must run before any window is created, or Windows Forms throws; false selects
			// GDI text rendering.
			ApplyTextRenderingDefault(false);
			RunMainForm(new UserInterface.Help(false));
		}

		internal static void ApplyVisualStyles()
		{
			System.Windows.Forms.Application.EnableVisualStyles();
		}

		internal static void ApplyTextRenderingDefault(bool useCompatible)
		{
			System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(useCompatible);
		}

		internal static void RunMainForm(object form)
		{
			System.Windows.Forms.Application.Run((System.Windows.Forms.Form)form);
		}
	}
}
