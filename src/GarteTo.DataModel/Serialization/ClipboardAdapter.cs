/*
 * Moves a list of elements through the Windows clipboard as text, serialized with
 * XSerializationManager. LoadFromClipboard returns null instead of throwing when the clipboard
 * can't be read, holds no text, or holds text that isn't a serialized ClipboardAdapter.
 */
using System.Collections;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;
using System.Windows.Forms;

namespace GarteTo.DataModel.Serialization
{
	[ExcludeDocumentation]
	public class ClipboardAdapter
	{
		private ArrayList elements = new ArrayList();

		[XSerializable]
		public ArrayList Elements
		{
			get { return elements; }
		}

		public void SaveToClipboard()
		{
			StringBuilder sb = new StringBuilder();
			StringWriter sw = new StringWriter(sb);
			XSerializationManager.Write(this, sw);
			Clipboard.SetDataObject(sb.ToString());
		}

		public static ClipboardAdapter LoadFromClipboard()
		{
			ClipboardAdapter res = null;

			IDataObject dataObj = null;
			// Clipboard.GetDataObject throws ExternalException when the clipboard cannot be
			// opened; that case is treated as an empty clipboard.
			try
			{
				dataObj = Clipboard.GetDataObject();
			}
			catch (ExternalException)
			{
			}
			if (dataObj != null && dataObj.GetDataPresent(DataFormats.Text))
			{
				StringReader sr = new StringReader((string)dataObj.GetData(DataFormats.Text));
				object obj = null;
				try
				{
					obj = XSerializationManager.Read(sr);
				}
				catch
				{
				}

				if (obj != null && obj is ClipboardAdapter)
					res = (ClipboardAdapter)obj;
			}
			return res;
		}

	}

}
