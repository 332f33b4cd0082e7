/*
 * Carries the class and method names given at construction, read back through ClassName and
 * FunctionName, under one fixed Message; the CD-key wrapper throws it from IsInitialized when it
 * holds no writable native pointer.
 */
namespace MIROZO
{
    //This gets thrown if a const object calls a non-const function

    public class ConstException : System.ApplicationException
    {
        string m_ClassName;
        string m_FunctionName;
        public ConstException(string class_name, string function_name)
            : base("Attempted to call a non-const function with a const object")
        {
            m_ClassName = class_name;
            m_FunctionName = function_name;
        }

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
    }
}
