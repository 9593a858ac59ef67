/*
 * Renders one option as NAME = value. The bool constructor turns true into ON and false into OFF,
 * so ("PAD_INDEX", true) gives PAD_INDEX = ON.
 */
namespace GarteTo.DataModel.MsSql.Synchronizers
{
	/// <summary>
	/// An index option, written as NAME = ON|OFF|value.
	/// </summary>
	internal sealed class OptionInfo
	{
		private readonly string name;
		private readonly string value;

		public OptionInfo(string name, bool value)
			: this(name, value ? "ON" : "OFF")
		{
		}

		public OptionInfo(string name, string value)
		{
			this.name = name;
			this.value = value;
		}

		public override string ToString()
		{
			return name + " = " + value;
		}
	}
}
