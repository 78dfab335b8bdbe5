using System;

using Eclipse.Hyades.Edit.Datapool;

namespace Privaro.Test.Ft.Datapool.Impl
{
	/// <summary>
	/// A datapool variable (column): its name and the type its values take.
	/// </summary>
	public class FtDatapoolVariable : IDatapoolVariable
	{
		private FtDatapool datapool;
		private string name = "";
		private FtDatapoolSuggestedType suggestedType;

		internal FtDatapoolVariable(FtDatapool datapool)
		{
			this.datapool = datapool;
			suggestedType = new FtDatapoolSuggestedType(datapool);
		}

		public string GetName()
		{
			return name;
		}

		public void SetName(string name)
		{
			this.name = name;
			datapool.SetChanged();
		}

		public IDatapoolSuggestedType GetSuggestedType()
		{
			return suggestedType;
		}

		/// <summary>
		/// The value that a cell's text stands for in this column: the text converted to the
		/// column's class, or the text itself when it does not convert.
		/// </summary>
		public object FromText(string text)
		{
			try
			{
				return RegisteredConverters.FromText(text, suggestedType.GetSuggestedClassName());
			}
			catch (Exception)
			{
				return text;
			}
		}
	}

	/// <summary>
	/// The type of a variable's values: one of the types the datapool editor offers, by index, and
	/// the class its values are converted to. Setting a type other than Object sets its class;
	/// setting a class sets the type that has it, or Object.
	/// </summary>
	public class FtDatapoolSuggestedType : IDatapoolSuggestedType
	{
		public const int OBJECT = 7;
		private static readonly string[] TYPE_TEXTS = { "String", "Boolean", "Character", "Integer",
			"Long", "Float", "Double", "Object" };
		private static readonly string[] TYPE_CLASSES = { "System.String", "System.Boolean",
			"System.Char", "System.Int32", "System.Int64", "System.Single", "System.Double" };

		private FtDatapool datapool;
		private int type = 0;
		private string className = TYPE_CLASSES[0];

		internal FtDatapoolSuggestedType(FtDatapool datapool)
		{
			this.datapool = datapool;
		}

		/// <summary>
		/// The text of the type at index, or "" past the last type.
		/// </summary>
		public static string GetTypeText(int index)
		{
			return index >= 0 && index < TYPE_TEXTS.Length ? TYPE_TEXTS[index] : "";
		}

		/// <summary>
		/// The index of the type with this text, or -1.
		/// </summary>
		public static int GetTypeIndex(string text)
		{
			return Array.IndexOf(TYPE_TEXTS, text);
		}

		/// <summary>
		/// The class of the type at index; null for Object, whose class is each column's own.
		/// </summary>
		public static string GetTypeClass(int index)
		{
			return index >= 0 && index < TYPE_CLASSES.Length ? TYPE_CLASSES[index] : null;
		}

		public int GetSuggestedType()
		{
			return type;
		}

		public void SetSuggestedType(int type)
		{
			if (type < 0 || type > OBJECT)
				return;
			this.type = type;
			if (type != OBJECT)
				className = TYPE_CLASSES[type];
			datapool.SetChanged();
		}

		public string GetSuggestedClassName()
		{
			return className;
		}

		public void SetSuggestedClassName(string className)
		{
			if (className == null || className.Length == 0)
				return;
			this.className = className;
			int index = Array.IndexOf(TYPE_CLASSES, className);
			type = index != -1 ? index : OBJECT;
			datapool.SetChanged();
		}
	}
}
