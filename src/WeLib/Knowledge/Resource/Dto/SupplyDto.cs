/*
 * Moves emergency resource data between callers and EmergencyResourceInfo through three shapes.
 * The create shape maps only toward the entity and carries length limits. The read shape maps both
 * ways. The update shape is keyed by a string id and carries the same limits as create.
 */
using Abp.Application.Services.Dto;
using Abp.AutoMapper;
using System;
using IwbZero.AppServiceBase;
using System.ComponentModel.DataAnnotations;

namespace WePlatform.WeLib.Knowledge.Resource.Dto
{
    [AutoMapTo(typeof(EmergencyResourceInfo))]
    public class EmergencyResourceCreateDto : IwbEntityDto
    {
        [StringLength(50)]
        public string Name { get; set; }
        public int? Type { get; set; }
        public decimal Quantity { get; set; }
        [StringLength(500)]
        public string Description { get; set; }
    }

    /// <summary>
    /// The read shape has no length attributes, so values coming back from storage are not checked
    /// against the 50 and 500 character limits.
    /// </summary>
    [AutoMapTo(typeof(EmergencyResourceInfo))]
    [AutoMapFrom(typeof(EmergencyResourceInfo))]
    public class EmergencyResourceDto : EntityDto<string>
    {
        public string Name { get; set; }
        public int? Type { get; set; }
        public decimal Quantity { get; set; }
        public string Description { get; set; }
    }
    [AutoMapTo(typeof(EmergencyResourceInfo))]
    public class EmergencyResourceUpdateDto : EntityDto<string>
    {
        [StringLength(50)]
        public string Name { get; set; }
        public int? Type { get; set; }
        public decimal Quantity { get; set; }
        [StringLength(500)]
        public string Description { get; set; }
    }
}
