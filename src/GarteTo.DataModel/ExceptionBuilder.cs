/*
 * Each method builds and returns a new exception with a fixed message, or one that quotes its
 * argument; it does not throw, so a caller writes throw ExceptionBuilder.Method(). The nested
 * classes group the messages by kind: unknown objects or settings, type definition parsing, and
 * arguments. The two serialization failures use the SerializationException of the imported
 * GarteTo.DataModel.Serialization namespace.
 */
using System;
using GarteTo.DataModel.Serialization;

namespace GarteTo.DataModel
{
	/// <summary>
	/// Builds the exceptions the library throws, each with a plain message.
	/// </summary>
	internal static class ExceptionBuilder
	{
		internal static Exception RecurrentReference()
		{
			return new InvalidOperationException("Objects refer to each other in a cycle.");
		}

		/// <summary>
		/// The type must not be null, because its FullName is read while the message is built.
		/// </summary>
		internal static Exception NoSynchronizer(System.Type type)
		{
			return new InvalidOperationException("Type " + type.FullName + " has no SynchronizerAttribute.");
		}

		internal static Exception GrantActionOrGrantModeEqualsNone()
		{
			return new ArgumentException("Grant action and grant mode must not be None.");
		}

		internal static Exception FileNotFound(string fileName)
		{
			// The file name appears in the message and is also passed on, so
			// FileNotFoundException.FileName carries it too.
			return new System.IO.FileNotFoundException("File '" + fileName + "' is not found.", fileName);
		}

		internal static Exception DefaultValueNotAllowed(string typeName)
		{
			return new InvalidOperationException("Type " + typeName + " has no default value.");
		}

		internal static Exception NotAllowedNullsForCLRType()
		{
			return new InvalidOperationException("A NOT NULL column of a CLR type cannot be added to a table.");
		}

		internal static Exception PropertyIsNotXSerializable()
		{
			return new SerializationException("The property is not marked with XSerializableAttribute.");
		}

		internal static Exception CanNotFindDefaultConstructor(Type type)
		{
			return new SerializationException("Type " + type.FullName + " has no public parameterless constructor.");
		}

		internal static class UnknownObjectExceptions
		{
			internal static Exception UnknownPermissionSet(string permissionSet)
			{
				return new ArgumentException("Unknown permission set: " + permissionSet + ".");
			}

			internal static Exception UnknownConvertAction(string action)
			{
				return new ArgumentException("Unknown convert action: " + action + ".");
			}

			internal static Exception UnknownType()
			{
				return new SerializationException("The type of the element is unknown.");
			}

			internal static Exception UnknownDataType(string typeName)
			{
				return new NotSupportedException("Unknown data type: " + typeName + ".");
			}
		}

		internal static class TypeParsing
		{
			/// <summary>
			/// For lexem "(" and lexem type "bracket" the message reads '(' (bracket) is expected.
			/// </summary>
			internal static Exception LexemExpected(string lexem, string lexemType)
			{
				return new FormatException("'" + lexem + "' (" + lexemType + ") is expected.");
			}

			internal static Exception CannotParse(string source)
			{
				return new FormatException("Cannot parse type definition '" + source + "'.");
			}

			internal static Exception EmptyTypeDefinition()
			{
				return new FormatException("The type definition is empty.");
			}
		}

		internal static class ArgumentExceptions
		{
			internal static Exception ArgumentHasInvalidFormat(string argumentName)
			{
				// The argument name is passed as ParamName rather than written into the message
				// text.
				return new ArgumentException("The argument has an invalid format.", argumentName);
			}
		}
	}
}
