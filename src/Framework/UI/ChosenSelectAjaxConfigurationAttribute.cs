/*
 * Placed on a Web API controller, this attribute makes the controller bind its
 * IList<ChosenSelectAjaxModel> parameters from the query string instead of the request body.
 */
using System;
using System.Collections.Generic;
using System.Web.Http;
using System.Web.Http.Controllers;

namespace Lanravia
{
    /// <summary>
    /// 异步搜索选择接口的控制器设置：已选项参数（IList&lt;ChosenSelectAjaxModel&gt;）从地址参数取值
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ChosenSelectAjaxConfigurationAttribute : Attribute, IControllerConfiguration
    {
        /// <summary>
        /// 为该控制器加上参数绑定规则
        /// </summary>
        public void Initialize(HttpControllerSettings controllerSettings, HttpControllerDescriptor controllerDescriptor)
        {
            // Inserted at index 0 so this rule is tried before the built-in binding rules; it
            // applies only to controllers that carry the attribute.
            controllerSettings.ParameterBindingRules.Insert(0, typeof(IList<ChosenSelectAjaxModel>), p => p.BindWithAttribute(new FromUriAttribute()));
        }
    }
}
