/*
 * Shapes a behavior that is mapped both ways with BehaviorInfo, along with a small keyword/weight
 * pair type. AutoMapper skips the members marked Ignore, so the role numbers, role names and
 * parsed Keywords list stay unset until the calling code fills them.
 */
using Abp.Application.Services.Dto;
using Abp.AutoMapper;
using System.Collections.Generic;
using IwbZero.ToolCommon.StringModel;
using AutoMapper.Configuration.Annotations;

namespace WePlatform.WeLib.Behavior.Dto
{
    [AutoMapFrom(typeof(BehaviorInfo))]
    [AutoMapTo(typeof(BehaviorInfo))]
    public class BehaviorDto : EntityDto<string>
    {
        #region 屬性（基本）

        /// <summary>
        /// 行为名称
        /// </summary>
        public string BehaviorName { get; set; }

        public string SceneCategory { get; set; }
        public string SceneCategoryName { get; set; }

        /// <summary>
        /// 行为标签
        /// </summary>
        public string BehaviorTag { get; set; }

        /// <summary>
        /// 简介
        /// </summary>
        public string Description { get; set; }

        #endregion

        #region 屬性（扩展 - 场景中所属人员数组）

        /// <summary>
        /// Role numbers are held here as one string, while the update type takes them as a list.
        /// </summary>
        [Ignore]
        public string BehaviorRoleNos { get; set; }

        [Ignore]
        public string BehaviorRoleNames { get; set; }

        #endregion

        #region 屬性（扩展 - 规则关键词）

        /// <summary>
        /// 原始格式 - 标准格式：[關鍵詞|權重，關鍵詞|權重，……]，……
        /// </summary>
        public string RuleKeyword { get; set; }

        /// <summary>
        /// 解析格式
        /// </summary>
        [Ignore]
        public List<KeywordDto> Keywords { get; set; }

        #endregion

        #region 屬性（扩展 - 绑定的知识库）

        public List<string> KnowledgeNos { get; set; }

        #endregion

        #region 屬性（扩展 - 绑定的环境资源库）

        public List<string> EnvironResourceNos { get; set; }

        #endregion

        
    }


    public class KeywordDto
    {
        public KeywordDto(string keyword, string weight)
        {
            // A keyword starting with "[" goes to StringHelper.StrToArray with a comma separator
            // and only element 0 is kept; any other keyword is kept whole. A null keyword throws
            // on StartsWith.
            Keyword = keyword.StartsWith("[") ? StringHelper.StrToArray(keyword, ",")[0] : keyword;
            // The weight is stored as given, with no parsing.
            Weight = weight;
        }
        public string Keyword { get; set; }
        public string Weight { get; set; }
    }

}
