/*
 * Carries the data a client sends to create a behavior rule. AutoMapTo maps it onto BehaviorInfo,
 * while BehaviorAppService.Create uses the three number lists to write link rows. Full-width
 * commas in BehaviorTag and RuleKeyword are turned into ASCII commas before saving.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Abp.AutoMapper;
using IwbZero.AppServiceBase;

namespace WePlatform.WeLib.Behavior.Dto
{
    /// <summary>
    /// The StringLength limits below bound the name at 50, the scene category at 128, and the tag,
    /// description and keyword text at 500 characters each.
    /// </summary>
    [AutoMapTo(typeof(BehaviorInfo))]
    public class BehaviorCreateDto : IwbEntityDto
    {
        /// <summary>
        /// 行为规则名称
        /// </summary>
        [StringLength(50)]
        public string BehaviorName { get; set; }


        /// <summary>
        /// 场景类型
        /// </summary>
        [StringLength(128)]
        public string SceneCategory { get; set; }
        /// <summary>
        /// 标签
        /// </summary>
        [StringLength(500)]
        public string BehaviorTag { get; set; }

        /// <summary>
        /// 描述信息
        /// </summary>
        [StringLength(500)]
        public string Description { get; set; }

        /// <summary>
        /// 角色
        /// </summary>
        public List<string> BehaviorRoleNos { get; set; }

        /// <summary>
        /// 知识图谱
        /// </summary>
        public List<string> KnowledgeNos { get; set; }

        /// <summary>
        /// 场景资源关系
        /// </summary>
        public List<string> EnvironResourceNos { get; set; }

        /// <summary>
        /// 规则匹配关键字
        /// </summary>
        [StringLength(500)]
        public string RuleKeyword { get; set; }
    }
}
