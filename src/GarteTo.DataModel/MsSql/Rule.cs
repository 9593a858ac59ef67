/*
 * Models a rule as a name, its text and a collection of objects it is bound to, and reports each
 * bound object as a logic dependency.
 */
using System.Collections.Generic;
using GarteTo.DataModel.MsSql.Synchronizers;
using GarteTo.DataModel.Serialization;

namespace GarteTo.DataModel.MsSql
{
	[Synchronizer(typeof(RuleSynchronizer))]
	public sealed class Rule : SchemaObject
	{
		public Rule()
			: this(string.Empty)
		{
		}

		private string text = string.Empty;
		private RuleDefaultObjectCollection ruleObjects = new RuleDefaultObjectCollection();

		public Rule(string name)
		{
			Name = name;
		}

		[XSerializable]
		public string Text
		{
			get { return text; }
			set { text = value; }
		}

		[XSerializable]
		public RuleDefaultObjectCollection RuleObjects
		{
			get { return ruleObjects; }
		}

		/// <summary>
		/// Lazy iterator: each Obj is cast to Element as enumeration reaches it, so a non-Element
		/// entry throws InvalidCastException then, not when this method is called.
		/// </summary>
		internal override IEnumerable<Element> GetLogicDependencies()
		{
			foreach (RuleDefaultObject subItem in RuleObjects)
				yield return (Element)subItem.Obj;
		}

	}

}
