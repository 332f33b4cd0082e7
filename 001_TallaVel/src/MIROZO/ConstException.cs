using System;
using System.Runtime.CompilerServices;

namespace MIROZO
{
	/// <summary>
	/// Thrown when attempting to call an item that is not declared as const on a const object.
	/// </summary>
	public class ConstException : ApplicationException
	{
		private string m_ClassName;

		private string m_FunctionName;

		public string ClassName
		{
			get
			{
				return m_ClassName;
			}
		}

		public string FunctionName
		{
			get
			{
				return m_FunctionName;
			}
		}

		/// <summary>
		/// The message is fixed; the class and function names are kept so callers can tell which
		/// call was refused.
		/// </summary>
		public ConstException(string class_name, string function_name)
			: base("Attempted to call a non-const function with a const object")
		{
			m_ClassName = class_name;
			m_FunctionName = function_name;
		}
	}
}
