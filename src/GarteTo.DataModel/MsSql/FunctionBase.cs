/*
 * Base for routines with a parameter list and an EXECUTE AS clause. The clause is kept as
 * ready-to-emit text, defaulting to CALLER, and is set either from the enum or from a user name
 * quoted as a string literal. GetLogicalDependensFromParameters yields the model objects that
 * parameter types refer to, so dependency sorting can place them before the routine.
 */
using System;
using System.Collections.Generic;
using GarteTo.DataModel.Serialization;

namespace GarteTo.DataModel.MsSql
{
	public abstract class FunctionBase : SchemaObject
	{
		private ParameterBaseCollection parameters;
		private string executeAsClauseString = "CALLER";

		internal FunctionBase() : this(string.Empty)
		{
		}

		internal FunctionBase(string name)
		{
			Name = name;
			parameters = new ParameterBaseCollection(this);
		}

		[XSerializable]
		public ParameterBaseCollection Parameters
		{
			get
			{
				return parameters;
			}
		}

		[XSerializable]
		public string ExecuteAsClauseString
		{
			get
			{
				return executeAsClauseString;
			}
			set
			{
				executeAsClauseString = value;
			}
		}

		/// <summary>
		/// A value outside the three cases leaves the current text unchanged.
		/// </summary>
		public void SetExecuteAsClause(ExecuteAsClause executeAsClause)
		{
			switch (executeAsClause)
			{
				case ExecuteAsClause.Caller:
					ExecuteAsClauseString = "CALLER";
					break;
				case ExecuteAsClause.Owner:
					ExecuteAsClauseString = "OWNER";
					break;
				case ExecuteAsClause.Self:
					ExecuteAsClauseString = "SELF";
					break;
			}
		}

		/// <summary>
		/// Wraps the name in single quotes and doubles any inside: O'Neil becomes 'O''Neil'. Null
		/// or empty leaves the clause as it was.
		/// </summary>
		public void SetExecuteAsClause(string userName)
		{
			if (!string.IsNullOrEmpty(userName))
				ExecuteAsClauseString = "'" + userName.Replace("'", "''") + "'";
		}

		internal IEnumerable<Element> GetLogicalDependensFromParameters()
		{
			// Per parameter, yields the XML schema collection of an xml type when one is set, and
			// the type reference of a user or CLR user type.
			foreach (InParameter parameter in Parameters)
			{
				if (parameter.Type is DataType.Xml)
				{
					DataType.Xml xmlType = parameter.Type as DataType.Xml;
					if (xmlType.XmlSchemaCollection != null)
						yield return xmlType.XmlSchemaCollection;
				}
				if (parameter.Type is DataType.UserType)
					yield return (parameter.Type as DataType.UserType).TypeReference;
				if (parameter.Type is DataType.UserCLRType)
					yield return (parameter.Type as DataType.UserCLRType).TypeReference;
			}
		}
	}
}
