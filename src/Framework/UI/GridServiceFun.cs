using System;

namespace Lanravia
{
    /// <summary>
    /// 表格单元格取值函数
    /// </summary>
    public static class GridServiceFun
    {
        /// <summary>
        /// 由一行数据取单元格内容（文字或 HTML）的函数
        /// </summary>
        public static Func<object, object> Creat<T>(Func<T, object> fun)
        {
            return row => fun((T)row);
        }
    }
}
