/*
 * Shapes knowledge records for input and output in the same pattern as the guide DTOs: the create
 * and update types map onto KnowledgeInfo with length-checked Name and Description, and
 * KnowledgeDto maps both ways.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Abp.Application.Services.Dto;
using Abp.AutoMapper;
using IwbZero.AppServiceBase;

namespace WePlatform.WeLib.Knowledge.Dto
{
    [AutoMapTo(typeof(KnowledgeInfo))]
    public class KnowledgeCreateDto : IwbEntityDto
    {


        [StringLength(maximumLength: 50)]
        public string Name { get; set; }

        [StringLength(maximumLength: 500)]
        public string Description { get; set; }

        /// <summary>
        /// Plans is a list of strings with no length or count limit, and no attribute here rejects
        /// a null list.
        /// </summary>
        public List<string> Plans { get; set; }
    }

    [AutoMapTo(typeof(KnowledgeInfo))]
    [AutoMapFrom(typeof(KnowledgeInfo))]
    public class KnowledgeDto : EntityDto<string>
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public List<string> Plans { get; set; }

    }

    [AutoMapTo(typeof(KnowledgeInfo))]
    public class KnowledgeUpdateDto : EntityDto<string>
    {


        [StringLength(maximumLength: 50)]
        public string Name { get; set; }

        [StringLength(maximumLength: 500)]
        public string Description { get; set; }

        public List<string> Plans { get; set; }
    }
}
