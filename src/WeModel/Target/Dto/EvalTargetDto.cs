using System;
using System.ComponentModel.DataAnnotations;

using Abp.Auditing;
using Abp.AutoMapper;
using Abp.Application.Services.Dto;

namespace WePlatform.WeModel.Target.Dto
{
    /// <summary>
    /// Maps both to and from the entity, so it serves as the read model for queries and paging.
    /// </summary>
    [AutoMapTo(typeof(EvalTargetInfo))]
    [AutoMapFrom(typeof(EvalTargetInfo))]
    public class EvalTargetDto : EntityDto<string>
    {
        /// <summary>
        /// 上级节点
        /// </summary>
        public string ParentNo { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 版本
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// 标签
        /// </summary>
        public string Tag { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 指标类型
        /// </summary>
        public int TargetType { get; set; }

        /// <summary>
        /// 从根节点的路径
        /// </summary>
        public string TypePath { get; set; }

        /// <summary>
        /// 树结构深度
        /// </summary>
        public int Depth { get; set; }
    }
}
