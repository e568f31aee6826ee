/*
 * Values start at 1, so the default value 0 matches no named member.
 */
using Lanravia.Enum;
using Lanravia.Models;
using System;

namespace Lanravia.Enum
{
    /// <summary>
    /// 验证类型
    /// </summary>
    public enum UserValidateType
    {
        注册 = 1,
        忘记密码  = 2,
        修改邮箱Step1 = 3,
        修改邮箱Step2 = 4,
    }
}
