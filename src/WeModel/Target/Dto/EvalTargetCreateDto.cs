/*
 * Input for creating an evaluation target node, mapped onto EvalTargetInfo; Name and TargetType
 * are marked Required, and data annotation validation checks the string length limits.
 */
using System;
using System.ComponentModel.DataAnnotations;

using Abp.Auditing;
using Abp.AutoMapper;
using Abp.Domain.Entities;
using Abp.Application.Services.Dto;

using IwbZero.AppServiceBase;

using WePlatform.WeModel;

namespace WePlatform.WeModel.Target.Dto
{
    /// <summary>
    /// ParentNo, TypePath and Depth place the node in a tree, and all three are taken as supplied,
    /// since nothing here derives TypePath or Depth from the parent. The Id comes from
    /// IwbEntityDto.
    /// </summary>
    [AutoMapTo(typeof(EvalTargetInfo))]
    public class EvalTargetCreateDto : IwbEntityDto
    {
        /// <summary>
        /// 上级节点
        /// </summary>
        [StringLength(128)]
        public string ParentNo { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        [Required]
        [StringLength(50)]
        public string Name { get; set; }

        /// <summary>
        /// 版本
        /// </summary>
        [StringLength(50)]
        public string Version { get; set; }

        /// <summary>
        /// 标签
        /// </summary>
        [MaxLength(500)]
        public string Tag { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        [StringLength(500)]
        public string Description { get; set; }

        /// <summary>
        /// 指标类型
        /// </summary>
        [Required]
        public int TargetType { get; set; }

        /// <summary>
        /// 从根节点的路径
        /// </summary>
        [StringLength(500)]
        public string TypePath { get; set; }

        /// <summary>
        /// 树结构深度
        /// </summary>
        public int Depth { get; set; }
    }
}
