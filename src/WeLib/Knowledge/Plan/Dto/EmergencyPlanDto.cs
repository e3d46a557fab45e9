/*
 * Defines the data shapes for emergency plans: create, update and read DTOs mapped to
 * EmergencyPlanInfo, a jsTree node shape, a plan content record and a content query. The plan DTOs
 * store ParentNo, Path and Sort as plain values, and nothing in these types checks them against
 * each other. The last three types have no AutoMap attributes, so any conversion between them and
 * entities has to be written by hand.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Abp.Application.Services.Dto;
using Abp.AutoMapper;
using IwbZero.AppServiceBase;

namespace WePlatform.WeLib.Knowledge.Plan.Dto
{
    [AutoMapTo(typeof(EmergencyPlanInfo))]
    public class EmergencyPlanCreateDto : IwbEntityDto
    {


        [StringLength(maximumLength: 128)]
        public string ParentNo { get; set; }

        [StringLength(maximumLength: 50)]
        public string Name { get; set; }

        [StringLength(maximumLength: 1000)]
        public string Path { get; set; }

        public int Sort { get; set; }

        [StringLength(maximumLength: 500)]
        public string Description { get; set; }
    }

    [AutoMapTo(typeof(EmergencyPlanInfo))]
    [AutoMapFrom(typeof(EmergencyPlanInfo))]
    public class EmergencyPlanDto : EntityDto<string>
    {
        public string ParentNo { get; set; }

        public string Name { get; set; }

        public string Path { get; set; }

        public int Sort { get; set; }

        public string Description { get; set; }
    }

    [AutoMapTo(typeof(EmergencyPlanInfo))]
    public class EmergencyPlanUpdateDto : EntityDto<string>
    {


        [StringLength(maximumLength: 128)]
        public string ParentNo { get; set; }

        [StringLength(maximumLength: 50)]
        public string Name { get; set; }

        [StringLength(maximumLength: 1000)]
        public string Path { get; set; }

        public int Sort { get; set; }

        [StringLength(maximumLength: 500)]
        public string Description { get; set; }
    }

    public class JsTreeDto
    {
        public string Id { get; set; }

        public string Text { get; set; }

        /// <summary>
        /// Children is a flag, not a list; in jsTree a value of true marks a node whose children
        /// are loaded on demand.
        /// </summary>
        public bool Children { get; set; }
    }

    public class PlanContentDto : IwbEntityDto<int>
    {
        public string PlanNo { get; set; }

        public string PlanName { get; set; }

        public string PlanContent { get; set; }

        public string KeyWord { get; set; }

        public string Version { get; set; }

        /// <summary>
        /// IsUse and BigVersion are nullable, so null stays distinct from false.
        /// </summary>
        public bool? IsUse { get; set; }

        public bool? BigVersion { get; set; }
    }

    public class QueryContentDto
    {
        public string PlanNo { get; set; }

        public List<string> KeyWords { get; set; }

        public bool IsGlobal { get; set; }

        /// <summary>
        /// Skip and Take are nullable, so a caller can leave paging unset rather than send zero.
        /// </summary>
        public int? Skip { get; set; }

        public int? Take { get; set; }

    }
}
