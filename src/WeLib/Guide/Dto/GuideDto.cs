/*
 * Carries guide data between the application layer and GuideInfo: the create and update DTOs are
 * mapped onto the entity by AutoMapper, while GuideDto maps both ways so it can also be returned
 * to callers. Only the create and update DTOs carry length limits, so the limits check input, not
 * output.
 */
using System.ComponentModel.DataAnnotations;
using Abp.Application.Services.Dto;
using Abp.AutoMapper;
using IwbZero.AppServiceBase;

namespace WePlatform.WeLib.Guide.Dto
{
    [AutoMapTo(typeof(GuideInfo))]
    public class GuideCreateDto : IwbEntityDto
    {
        [StringLength(maximumLength: 50)]
        public string Name { get; set; }

        [StringLength(maximumLength: 500)]
        public string Description { get; set; }

        //提示引导类型
        public int GuideType { get; set; }
    }

    [AutoMapTo(typeof(GuideInfo))]
    [AutoMapFrom(typeof(GuideInfo))]
    public class GuideDto : EntityDto<string>
    {
        public string Name { get; set; }

        public string Description { get; set; }


        //提示引导类型
        public int GuideType { get; set; }
    }

    [AutoMapTo(typeof(GuideInfo))]
    public class GuideUpdateDto : EntityDto<string>
    {
        [StringLength(maximumLength: 50)]
        public string Name { get; set; }

        [StringLength(maximumLength: 500)]
        public string Description { get; set; }


        //提示引导类型
        public int GuideType { get; set; }
    }

}
