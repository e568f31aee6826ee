/*
 * Parses a call written as text in the form Namespace.Type.Method(a,b) and invokes the matching
 * public static method through reflection, converting each argument from text to that parameter's
 * type.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Lanravia
{
    /// <summary>
    /// 按字符串调用静态方法
    /// </summary>
    public static class EvalHelper
    {
        /// <summary>
        /// 调用 "命名空间.类名.方法名(参数,参数)" 指定的公共静态方法；
        /// 找不到类或方法时什么也不做，返回 null
        /// </summary>
        public static object Eval(string expression)
        {
            int start = expression.IndexOf('(');
            // The method name is the segment after the last dot before '(', so dots inside the
            // arguments are ignored: for "A.B.C.M(1.5)" the type is "A.B.C" and the method is "M".
            int dot = expression.LastIndexOf('.', start);
            string typeName = expression.Substring(0, dot);
            string methodName = expression.Substring(dot + 1, start - dot - 1);
            string argText = expression.Substring(start + 1, expression.LastIndexOf(')') - start - 1);
            // Arguments are split on every comma and stripped of spaces and double quotes, so a
            // quoted argument cannot itself contain a comma.
            string[] args = argText.Trim() == "" ? new string[0] : argText.Split(',').Select(m => m.Trim().Trim('"')).ToArray();

            // The first loaded assembly that resolves the full type name is used.
            Type type = AppDomain.CurrentDomain.GetAssemblies()
                .Select(m => m.GetType(typeName))
                .FirstOrDefault(m => m != null);
            MethodInfo method = type?.GetMethods(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
            if (method == null)
            {
                return null;
            }
            var parameters = method.GetParameters();
            object[] values = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                // Convert.ChangeType throws if the text does not fit the parameter type, for
                // example "abc" for an int.
                values[i] = Convert.ChangeType(args[i], parameters[i].ParameterType);
            }
            return method.Invoke(null, values);
        }
    }
}
