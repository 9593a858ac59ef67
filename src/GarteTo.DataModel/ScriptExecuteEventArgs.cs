/*
 * Event argument carrying one text string, fixed at construction and read-only.
 */
using System;

namespace GarteTo.DataModel
{
	public class ScriptExecuteEventArgs : EventArgs
	{
		private string text;

		public ScriptExecuteEventArgs(string text)
		{
			this.text = text;
		}
		
		public string Text
		{
			get { return text; }
		}
		
	}
}
