/*
 * Describes one form field and how it is validated: its title, model property name, control kind,
 * display texts, control options and up to three validators. Every setter returns the same
 * instance, so calls can be chained in any order, and a later call overwrites an earlier one.
 * FormValidator.AddFormValidatorItem passes a fresh instance to a callback that chains these
 * setters. Its ToSetHtml then reads the properties to render a control, and its Check reads them
 * to validate the model. The text setters turn null into "", so renderers and the required test
 * (RequiredMessage != "") compare with "" and need no null checks.
 */
using System;
using System.Linq.Expressions;
using Lanravia.Enum;

namespace Lanravia
{
    /// <summary>
    /// 表单的一项：标题、字段、控件及其验证；每个设置方法都返回本项，可任意顺序连写
    /// </summary>
    public class FormValidatorItem
    {
        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; private set; }

        /// <summary>
        /// 字段名（模型的属性名）
        /// </summary>
        public string Field { get; private set; }

        /// <summary>
        /// 控件类型
        /// </summary>
        public DoNetControl Control { get; private set; }

        /// <summary>
        /// 模型值为空时显示的默认值
        /// </summary>
        public string DefaultValue { get; private set; } = "";

        /// <summary>
        /// 输入框内的提示；开关控件为“开|关”两个标签
        /// </summary>
        public string Placeholder { get; private set; } = "";

        /// <summary>
        /// 输入框旁的说明
        /// </summary>
        public string Tip { get; private set; } = "";

        /// <summary>
        /// 必填提示；不为空即为必填项
        /// </summary>
        public string RequiredMessage { get; private set; } = "";

        /// <summary>
        /// 控件参数：选项（字典或 ChosenDisableModel 列表），或异步搜索选择的类型名
        /// </summary>
        public object Param { get; private set; }

        /// <summary>
        /// 是否禁止操作（不提交、不校验、不保存）
        /// </summary>
        public bool Disabled { get; private set; }

        /// <summary>
        /// 输入限制
        /// </summary>
        public InputValidator InputValidator { get; private set; }

        /// <summary>
        /// 正则验证
        /// </summary>
        public RegexValidator RegexValidator { get; private set; }

        /// <summary>
        /// 字段比较
        /// </summary>
        public CompareValidator CompareValidator { get; private set; }

        /// <summary>
        /// 设置标题、字段名与控件
        /// </summary>
        public FormValidatorItem Creat(string title, string field, DoNetControl control = DoNetControl.文本框)
        {
            // All three values are overwritten together; a second Creat call replaces the first
            // one completely.
            Title = title;
            Field = field;
            Control = control;
            return this;
        }

        /// <summary>
        /// 设置标题、字段（取自 m => m.属性）与控件
        /// </summary>
        public FormValidatorItem Creat<T>(string title, Expression<Func<T, object>> field, DoNetControl control)
        {
            // For a value-type property, the conversion to object wraps the member access in a
            // UnaryExpression. For example, m => m.Age with int Age has the body Convert(m.Age),
            // so the operand is unwrapped to reach the member.
            Expression body = field.Body;
            if (body is UnaryExpression)
            {
                body = ((UnaryExpression)body).Operand;
            }
            // Only the last member name is kept, so m => m.Address.City yields "City". Any other
            // body, such as a method call or a constant, makes the cast throw
            // InvalidCastException.
            return Creat(title, ((MemberExpression)body).Member.Name, control);
        }

        /// <summary>
        /// 设置默认值
        /// </summary>
        public FormValidatorItem SetDefaultValue(string defaultValue)
        {
            // null becomes "", so ToSetHtml's fallback for an empty model value always inserts a
            // string.
            DefaultValue = defaultValue ?? "";
            return this;
        }

        /// <summary>
        /// 设置提示、说明与必填提示（为空则不是必填项）
        /// </summary>
        public FormValidatorItem SetOnShow(string placeholder, string tip, string requiredMessage = "")
        {
            Placeholder = placeholder ?? "";
            Tip = tip ?? "";
            // An empty message means the item is optional: CheckItem skips the required test and
            // ToSetHtml draws no asterisk.
            RequiredMessage = requiredMessage ?? "";
            return this;
        }

        /// <summary>
        /// 设置控件参数
        /// </summary>
        public FormValidatorItem SetParam(object param)
        {
            // Param is stored as given, and its expected shape depends on Control. Dropdowns and
            // radio lists read it through UI.GetOptions, while selectajax casts it to a string
            // type name for Type.GetType.
            Param = param;
            return this;
        }

        /// <summary>
        /// 设置是否禁止操作
        /// </summary>
        public FormValidatorItem SetDisable(bool disabled)
        {
            // Disabled items are skipped by UI.GetPostValue and UI.SetChangeValue and are rendered
            // with the disabled attribute. Check skips them only when isCheckDisabled is false.
            Disabled = disabled;
            return this;
        }

        /// <summary>
        /// 设置输入限制
        /// </summary>
        public FormValidatorItem SetInputValidator(InputValidator validator)
        {
            // Passing null removes the limit; CheckItem tests each validator only when it is not
            // null.
            InputValidator = validator;
            return this;
        }

        /// <summary>
        /// 设置正则验证
        /// </summary>
        public FormValidatorItem SetRegexValidator(RegexValidator validator)
        {
            RegexValidator = validator;
            return this;
        }

        /// <summary>
        /// 设置字段比较
        /// </summary>
        public FormValidatorItem SetCompareValidator(CompareValidator validator)
        {
            CompareValidator = validator;
            return this;
        }
    }
}
