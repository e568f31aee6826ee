using System.Collections.Generic;

namespace Lanravia.MySystemData
{
    /// <summary>
    /// SQL参数（参数名 -> 值，按添加顺序）
    /// </summary>
    public class MyDataParameter : Dictionary<string, object>
    {
    }
}
