/*
 * Carries the editable fields of a behavior and maps them onto BehaviorInfo, with text lengths
 * capped by data annotations. Roles, knowledge and environment resources arrive as lists of
 * numbers, and the rule keywords arrive as one raw string.
 */
using Abp.Application.Services.Dto;
using Abp.AutoMapper;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace WePlatform.WeLib.Behavior.Dto
{
    [AutoMapTo(typeof(BehaviorInfo))]
    public class BehaviorUpdateDto : EntityDto<string>
    {
        #region 屬性（基本）

        [StringLength(50)]
        public string BehaviorName { get; set; }

        [StringLength(128)]
        public string SceneCategory { get; set; }

        [StringLength(500)]
        public string BehaviorTag { get; set; }

        [StringLength(500)]
        public string Description { get; set; }

        #endregion
        #region 屬性（扩展 - 场景中所属人员数组）

        /// <summary>
        /// Unlike BehaviorDto, role numbers come here as a list rather than a single string.
        /// </summary>
        public List<string> BehaviorRoleNos { get; set; }
        #endregion

        #region 屬性（扩展 - 绑定的知识库）

        public List<string> KnowledgeNos { get; set; }

        #endregion

        #region 屬性（扩展 - 绑定的环境资源库）

        /// <summary>
        /// Like KnowledgeNos, this list has no length or count limit attached.
        /// </summary>
        public List<string> EnvironResourceNos { get; set; }
        #endregion

        #region 屬性（扩展 - 规则关键词）

        /// <summary>
        /// 原始格式 - 标准格式：[關鍵詞|權重，關鍵詞|權重，……]，……
        /// </summary>
        [StringLength(500)]
        public string RuleKeyword { get; set; }
        #endregion


    }


}
