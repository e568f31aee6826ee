using System;
using Lanravia.Enum;

namespace Lanravia
{
    /// <summary>
    /// 表单字段配置实体（TTarget 为字段所属的实体）
    /// </summary>
    [Serializable]
    public class IModelConfig<TTarget> : IModels
    {
        /// <summary>
        /// AutoIncrement id = 1 （自增列）
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; } = string.Empty;

        /// <summary>
        /// 字段名
        /// </summary>
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// 控件
        /// </summary>
        public DoNetControl DoNetControl { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public long Pid { get; set; }

        /// <summary>
        /// 参数
        /// </summary>
        public string Param { get; set; } = string.Empty;

        /// <summary>
        /// 默认值
        /// </summary>
        public string DefaultValue { get; set; } = string.Empty;

        /// <summary>
        /// 默认提示
        /// </summary>
        public string OnShow { get; set; } = string.Empty;

        /// <summary>
        /// 是否显示
        /// </summary>
        public bool IsDisplay { get; set; }

        /// <summary>
        /// 禁止操作
        /// </summary>
        public bool IsDisabled { get; set; }

        /// <summary>
        /// 必填项
        /// </summary>
        public bool IsRequired { get; set; }

        /// <summary>
        /// 限制类型
        /// </summary>
        public FormValidType FormValidType { get; set; }

        /// <summary>
        /// 最小值
        /// </summary>
        public string MinLength { get; set; } = string.Empty;

        /// <summary>
        /// 最大值
        /// </summary>
        public string MaxLength { get; set; } = string.Empty;

        /// <summary>
        /// 校验错误提示
        /// </summary>
        public string LengthError { get; set; } = string.Empty;

        /// <summary>
        /// 重复值字段
        /// </summary>
        public string EqFieldKey { get; set; } = string.Empty;

        /// <summary>
        /// 重复错误提示
        /// </summary>
        public string EqFieldError { get; set; } = string.Empty;

        /// <summary>
        /// 正则验证
        /// </summary>
        public RegexEnum ValidList { get; set; }

        /// <summary>
        /// 正则错误提示
        /// </summary>
        public string ValidError { get; set; } = string.Empty;

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime AddTime { get; set; } = TimeHelper.Now;

        /// <summary>
        /// 创建IP
        /// </summary>
        public string AddIP { get; set; } = string.Empty;

        /// <summary>
        /// 最后更新时间
        /// </summary>
        public DateTime LastTime { get; set; } = TimeHelper.Now;

        /// <summary>
        /// 最后更新IP
        /// </summary>
        public string LastIP { get; set; } = string.Empty;
    }
}
