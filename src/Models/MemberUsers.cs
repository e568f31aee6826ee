/*
 * Serializable member account record with contact details, names, password, avatar, failed-login
 * counters and creation, update and login audit fields. GetAvatar falls back to a built-in image
 * path when Avatar is blank. The NotMapped properties are excluded from database mapping and only
 * carry form input next to the stored fields: confirmation and old password, verification codes,
 * agreement and lang.
 */
using Lanravia.Enum;
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace Lanravia.Models
{
    [Serializable]
    public class MemberUsers : IModels
    {
        /// <summary>
        /// Site-relative path returned by GetAvatar whenever Avatar is null, empty or whitespace.
        /// </summary>
        public const string UserDefaultAvatar = "/scripts/images/avatar.png";
        /// <summary>
        /// Returns Avatar unchanged when it has non-whitespace text; a value of only spaces counts
        /// as missing, so callers never receive a blank path.
        /// </summary>
        public string GetAvatar()
        {
            if (!string.IsNullOrWhiteSpace(Avatar))
            {
                return Avatar;
            }
            else
            {
                return UserDefaultAvatar;
            }
        }

        /// <summary>
        /// AutoIncrement id = 1 （自增列）
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// UserGroupId
        /// </summary>
        public long MemberUserGroupId { get; set; }

        /// <summary>
        /// 国际代码
        /// </summary>		
        public string CountryCode { get; set; } = string.Empty;

        /// <summary>
        /// Sex value from Lanravia.Enum; when never set it holds the enum's zero value.
        /// </summary>
        public Sex Sex { get; set; }

        /// <summary>
        /// 手机联系方式
        /// </summary>		
        public string Mobile { get; set; } = string.Empty;

        /// <summary>
        /// 常用邮箱
        /// </summary>		
        public string Email { get; set; } = string.Empty;

        /// <summary>
        /// 用户名
        /// </summary>		
        public string UserName { get; set; } = string.Empty;

        /// <summary>
        /// 密码
        /// </summary>		
        public string UserPass { get; set; } = string.Empty;

        /// <summary>
        /// 昵称
        /// </summary>		
        public string NickName { get; set; } = string.Empty;

        /// <summary>
        /// 名字
        /// </summary>		
        public string FirstName { get; set; } = string.Empty;

        /// <summary>
        /// 姓氏
        /// </summary>		
        public string LastName { get; set; } = string.Empty;

        /// <summary>
        /// Stored avatar path; it may be empty, so display code should go through GetAvatar.
        /// </summary>
        public string Avatar { get; set; } = string.Empty;
        /// <summary>
        /// 登录错误次数
        /// </summary>		
        public int ErrLoginCount { get; set; }


        /// <summary>
        /// 状态
        /// </summary>		
        public bool Status { get; set; } = true;

        /// <summary>
        /// 创建时间
        /// </summary>		
        public DateTime AddTime { get; set; } = TimeHelper.Now;

        /// <summary>
        /// 创建IP
        /// </summary>		
        public string AddIp { get; set; } = string.Empty;

        /// <summary>
        /// 更新资料时间
        /// </summary>		
        public DateTime ExTime { get; set; } = TimeHelper.Now;

        /// <summary>
        /// 更新资料IP
        /// </summary>		
        public string ExIp { get; set; } = string.Empty;

        /// <summary>
        /// 最后登录时间
        /// </summary>		
        public DateTime LastTime { get; set; } = TimeHelper.Now;

        /// <summary>
        /// 最后登录IP
        /// </summary>		
        public string LastIp { get; set; } = string.Empty;

        /// <summary>
        /// 登录错误时间
        /// </summary>		
        public DateTime ErrLoginTime { get; set; } = TimeHelper.Now;

        /// <summary>
        /// 确认密码
        /// </summary>		
        [NotMapped]
        public virtual string EqPass { get; set; } = "";

        /// <summary>
        /// 原密码
        /// </summary>		
        [NotMapped]
        public virtual string OldPass { get; set; } = "";

        /// <summary>
        /// 验证码
        /// </summary>		
        [NotMapped]
        public virtual string yzCode { get; set; } = "";

        /// <summary>
        /// 验证码
        /// </summary>		
        [NotMapped]
        public virtual string verifyCode { get; set; } = "";
        /// <summary>
        /// Carries a new email and its code while a change is submitted; neither is stored.
        /// </summary>
        [NotMapped]
        public virtual string newEmail { get; set; } = "";
        [NotMapped]
        public virtual string newVerifyCode { get; set; } = "";

        //需要剔除的方法，放在最后的位置，利于字段排序
        [NotMapped]
        public virtual bool agree { get; set; }
        /// <summary>
        /// Always true regardless of agree, and excluded from mapping like the other input-only
        /// members.
        /// </summary>
        [NotMapped]
        public virtual bool isAgree => true;

        /// <summary>
        /// Request language value carried with form input; not stored with the user.
        /// </summary>
        [NotMapped]
        public virtual long lang { get; set; }

    }
}
