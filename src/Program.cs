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
			// Runs the message loop until the main form closes.
			Application.Run(new YukonForm());
		}
	}
}
