/*
 * Pairs one permission with the way it is given; both values are serialized. The parameterless
 * constructor leaves Action at None and Mode at its enum's zero value.
 */
using GarteTo.DataModel.Serialization;

namespace GarteTo.DataModel.MsSql
{
	/// <summary>
	/// One permission and the way it is given.
	/// </summary>
	public sealed class Grant
	{
		private GrantAction action;
		private GrantMode mode;

		public Grant()
		{
		}

		public Grant(GrantAction action, GrantMode mode)
		{
			this.action = action;
			this.mode = mode;
		}

		[XSerializable]
		public GrantAction Action
		{
			get { return action; }
			set { action = value; }
		}

		[XSerializable]
		public GrantMode Mode
		{
			get { return mode; }
			set { mode = value; }
		}
	}
}
