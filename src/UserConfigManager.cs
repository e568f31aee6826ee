/*
 * Holds the user-center page settings as a single UserConfig row, the one with the lowest ID.
 * GetConfigByCache serves that row from a cache. When the table is empty, it serves built-in
 * defaults instead. GetFormValidator describes twelve dropdown fields, each tied to one UserConfig
 * property. Update checks the posted model against that form, then inserts the row if none exists
 * or updates the existing one. Every successful write clears the cache entries that start with
 * "UserConfig_", so the next read reloads from storage.
 */
using Lanravia.DAL;
using Lanravia.Enum;
using Lanravia.Models;

namespace Lanravia
{
    /// <summary>
    /// 用户中心设置
    /// </summary>
    public class UserConfigManager
    {
        /// <summary>
        /// 命令
        /// </summary>
        static string Command = "UserConfig";

        /// <summary>
        /// 缓存数据
        /// </summary>
        public static UserConfig GetConfigByCache()
        {
            // The key "UserConfig_Cache_" starts with the prefix that RemoveCache clears, which is
            // what lets Update invalidate this entry.
            return CacheHelper.GetOrSet(Command + "_Cache_", () =>
             {
                 // The null-conditional lets an empty table yield null, so the defaults below are
                 // used.
                 var config = GetModelbyAsc()?.Clone<UserConfig>();

                 // These defaults are only cached, never saved; they stay in effect until a
                 // successful Update clears the cache and a real row exists.
                 if (config == null)
                     config = new UserConfig()
                     {
                         RegisterUrl = 29,
                         LoginUrl = 30,
                         LoginOutUrl = 28,
                         AccountUrl = 27,
                         EditPasswordUrl = 34,
                         ForgetUrl=31,
                         ShopcartUrl = 26,
                         CheckOutUrl = 36,
                         OrdersUrl = 38,
                         EditEmailUrl = 32,
                         PaymentUrl = 37,

                         OrderDetailUrl = 38
                     };
                 return config;
             });
        }

        /// <summary>
        /// 内部表单
        /// </summary>
        /// <returns></returns>
        public static UIContextBase.FormValidator GetFormValidator(string groupName)
        {
            // The same form is built with group "1" by Update, both for checking the model and for
            // listing the fields to copy, so adding an item here changes what Update validates and
            // saves.
            return UIContextBase.SimpleFormValidator("用户中心设置", "UserConfigManager_GetFormValidator")
                .SetGroup(groupName)
                 .AddFormValidatorItem(op =>
                 {
                     // Each item is a dropdown whose options come from
                     // UserConfigHelper.GetUserConfigChannelList. When that delegate is unset, the
                     // ?.Invoke passes null. The validator accepts numbers from 0 to int.MaxValue,
                     // sent as the string "2147483647".
                     op.Creat<UserConfig>("注册页面地址", m => m.RegisterUrl, DoNetControl.单选下拉菜单_枚举)
                     .SetDefaultValue("")
    .SetParam(UserConfigHelper.GetUserConfigChannelList?.Invoke())
                     .SetOnShow("请选择注册页面地址", "请选择注册页面地址", "")
                      .SetInputValidator(new InputValidator(FormValidType.数字, "0", int.MaxValue + "", "请选择注册页面地址"));
                 })
                   .AddFormValidatorItem(op =>
                   {
                       op.Creat<UserConfig>("登录页面地址", m => m.LoginUrl, DoNetControl.单选下拉菜单_枚举)
                       .SetDefaultValue("")
    .SetParam(UserConfigHelper.GetUserConfigChannelList?.Invoke())
                     .SetOnShow("请选择登录页面地址", "请选择登录页面地址", "")
                      .SetInputValidator(new InputValidator(FormValidType.数字, "0", int.MaxValue + "", "请选择登录页面地址"));
                   })
                     .AddFormValidatorItem(op =>
                     {
                         op.Creat<UserConfig>("退出登录页面地址", m => m.LoginOutUrl, DoNetControl.单选下拉菜单_枚举)
                         .SetDefaultValue("")
    .SetParam(UserConfigHelper.GetUserConfigChannelList?.Invoke())
                     .SetOnShow("请选择退出登录页面地址", "请选择退出登录页面地址", "")
                      .SetInputValidator(new InputValidator(FormValidType.数字, "0", int.MaxValue + "", "请选择退出登录页面地址"));
                     })
                      .AddFormValidatorItem(op =>
                      {
                          op.Creat<UserConfig>("找回密码页面地址", m => m.ForgetUrl, DoNetControl.单选下拉菜单_枚举)
                          .SetDefaultValue("")
    .SetParam(UserConfigHelper.GetUserConfigChannelList?.Invoke())
                     .SetOnShow("请选择找回密码页面地址", "请选择找回密码页面地址", "")
                      .SetInputValidator(new InputValidator(FormValidType.数字, "0", int.MaxValue + "", "请选择找回密码页面地址"));
                      })
                       .AddFormValidatorItem(op =>
                       {
                           op.Creat<UserConfig>("用户中心页面地址", m => m.AccountUrl, DoNetControl.单选下拉菜单_枚举)
                           .SetDefaultValue("")
    .SetParam(UserConfigHelper.GetUserConfigChannelList?.Invoke())
                     .SetOnShow("请选择用户中心页面地址", "请选择用户中心页面地址", "")
                      .SetInputValidator(new InputValidator(FormValidType.数字, "0", int.MaxValue + "", "请选择用户中心页面地址"));
                       })
                      .AddFormValidatorItem(op =>
                        {
                            op.Creat<UserConfig>("修改密码页面地址", m => m.EditPasswordUrl, DoNetControl.单选下拉菜单_枚举)
                            .SetDefaultValue("")
    .SetParam(UserConfigHelper.GetUserConfigChannelList?.Invoke())
                     .SetOnShow("请选择修改密码页面地址", "请选择修改密码页面地址", "")
                      .SetInputValidator(new InputValidator(FormValidType.数字, "0", int.MaxValue + "", "请选择修改密码页面地址"));
                        })
                      .AddFormValidatorItem(op =>
                        {
                            op.Creat<UserConfig>("修改邮箱页面地址", m => m.EditEmailUrl, DoNetControl.单选下拉菜单_枚举)
                            .SetDefaultValue("")
    .SetParam(UserConfigHelper.GetUserConfigChannelList?.Invoke())
                     .SetOnShow("请选择修改邮箱页面地址", "请选择修改邮箱页面地址", "")
                      .SetInputValidator(new InputValidator(FormValidType.数字, "0", int.MaxValue + "", "请选择修改邮箱页面地址"));
                        })
                       .AddFormValidatorItem(op =>
                       {
                           op.Creat<UserConfig>("购物车页面地址", m => m.ShopcartUrl, DoNetControl.单选下拉菜单_枚举)
                            .SetDefaultValue("")
                            .SetParam(UserConfigHelper.GetUserConfigChannelList?.Invoke())
                            .SetOnShow("请选择购物车页面地址", "请选择购物车页面地址", "")
                             .SetInputValidator(new InputValidator(FormValidType.数字, "0", int.MaxValue + "", "请选择购物车页面地址"));
                       })
                        .AddFormValidatorItem(op =>
                        {
                            op.Creat<UserConfig>("结账页面地址", m => m.CheckOutUrl, DoNetControl.单选下拉菜单_枚举)
                             .SetDefaultValue("")
                             .SetParam(UserConfigHelper.GetUserConfigChannelList?.Invoke())
                             .SetOnShow("请选择结账页面地址", "请选择结账页面地址", "")
                              .SetInputValidator(new InputValidator(FormValidType.数字, "0", int.MaxValue + "", "请选择结账页面地址"));
                        })
                         .AddFormValidatorItem(op =>
                         {
                             op.Creat<UserConfig>("支付中心页面地址", m => m.PaymentUrl, DoNetControl.单选下拉菜单_枚举)
                              .SetDefaultValue("")
                              .SetParam(UserConfigHelper.GetUserConfigChannelList?.Invoke())
                              .SetOnShow("请选择支付中心页面地址", "请选择支付中心页面地址", "")
                               .SetInputValidator(new InputValidator(FormValidType.数字, "0", int.MaxValue + "", "请选择支付中心页面地址"));
                         })
                          .AddFormValidatorItem(op =>
                          {
                              // The prompts for this field omit the "请选择" prefix used by the other
                              // items; the text is only shown to the user.
                              op.Creat<UserConfig>("订单列表页面地址", m => m.OrdersUrl, DoNetControl.单选下拉菜单_枚举)
                               .SetDefaultValue("")
                               .SetParam(UserConfigHelper.GetUserConfigChannelList?.Invoke())
                               .SetOnShow("订单列表页面地址", "订单列表页面地址", "")
                                .SetInputValidator(new InputValidator(FormValidType.数字, "0", int.MaxValue + "", "订单列表页面地址"));
                          })
                           .AddFormValidatorItem(op =>
                           {
                               // OrderDetailUrl is the twelfth item; the form has no other page
                               // fields.
                               op.Creat<UserConfig>("订单详情页面地址", m => m.OrderDetailUrl, DoNetControl.单选下拉菜单_枚举)
                                   .SetDefaultValue("")
                                   .SetParam(UserConfigHelper.GetUserConfigChannelList?.Invoke())
                                   .SetOnShow("请选择订单详情页面地址", "请选择订单详情页面地址", "")
                                    .SetInputValidator(new InputValidator(FormValidType.数字, "0", int.MaxValue + "", "请选择订单详情页面地址"));
                           })
                ;
        }

        /// <summary>
        /// 编辑
        /// </summary>
        public static ResultModel Update(UserConfig model)
        {
            // Carries the command name so a null model still returns a tagged result.
            ResultModel result = new ResultModel(Command);

            if (model == null)
            {
                // Code 1000 marks a missing model, before any validation runs.
                result.Set(false, 1000, "获取信息失败！");
            }
            else
            {
                // The validator result replaces the first one, so a failed check is returned with the
                // validator's own codes and messages.
                result = GetFormValidator("1").Check(model);
                if (result.success)
                {
                    // Resets the command after the validator's result has replaced the first one.
                    result.Set(Command);

                    // Whichever row has the lowest ID decides between insert and update, which
                    // keeps the settings in a single row.
                    var config = GetModelbyAsc();
                    if (config == null)
                    {
                        // A new row gets matching add and last-change stamps: same time and same
                        // IP.
                        model.AddTime = TimeHelper.Now;
                        model.AddIP = IPUrlHelper.GetIP();
                        model.LastTime = model.AddTime;
                        model.LastIP = model.AddIP;
                        // Insert returns the new ID; any value above zero is treated as a
                        // successful insert.
                        model.ID = UserConfigServices.Insert(model);
                        if (model.ID > 0)
                        {
                            // The cache is cleared only after a successful write, so a failed
                            // write leaves the old cached settings in place.
                            RemoveCache();
                            // Codes 1002/1003 belong to the insert branch and 2001/2002 to the
                            // update branch, so callers can tell which path ran.
                            result.Set(true, 1002, "操作成功！", model);
                        }
                        else
                        {
                            result.Set(false, 1003, "操作失败！");
                        }
                    }
                    else
                    {
                        // The stored row, not the posted model, is what gets saved: the values are
                        // applied to config, driven by the validator's item array.
                        UI.SetChangeValue(config, model, GetFormValidator("1").GetFormValidatorItemArray());
                        config.LastTime = TimeHelper.Now;
                        config.LastIP = IPUrlHelper.GetIP();
                        if (UserConfigServices.Update(config))
                        {
                            RemoveCache();
                            result.Set(true, 2001, "操作成功！", config);
                        }
                        else
                        {
                            result.Set(false, 2002, "操作失败！");
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 移除缓存
        /// </summary>
        static void RemoveCache()
        {
            // The prefix "UserConfig_" also covers the "UserConfig_Cache_" key used by
            // GetConfigByCache.
            CacheHelper.RemoveStart(Command + "_");
        }

        /// <summary>
        /// 根据ID获取一个实体
        /// </summary>
        public static UserConfig GetModelbyId(long ID)
        {
            // Reads straight from the service, bypassing the cache.
            return UserConfigServices.GetModelbyId(ID);
        }

        /// <summary>
        /// 获取升序一个
        /// </summary>
        public static UserConfig GetModelbyAsc()
        {
            // Asks for one row, with no filter, ordered by ID, so the lowest-ID row is the one
            // used.
            var list = MySystemData.MySystemDataServiceBase<UserConfig>.GetAllList(1, null, (model) => model.ID);
            if (list != null && list.Count > 0)
            {
                return list[0];
            }
            // A null here is what GetConfigByCache and Update treat as "no settings saved yet".
            return null;
        }
    }
}
