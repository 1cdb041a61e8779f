using System;
using System.Windows.Forms;

namespace Yukon
{
	public enum UndoOp
	{
		Undo,
		Redo
	}

	public enum AnimationType
	{
		Fall,
		Swirl,
		Swoop
	}

	static class Program
	{
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[MTAThread]
		static void Main()
		{
			// Runs the message loop until the main form closes; a form that closed while starting
			// (Res.dll missing) has no loop to run.
			YukonForm form = new YukonForm();
			if (!form.IsDisposed) { Application.Run(form); }
		}
	}
}
