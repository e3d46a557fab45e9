/*
 * Read model for a transaction component, keyed by a string Id and mapped both from and to
 * EngineComponentInfo for list and detail results. Unlike the create and update inputs, it carries
 * no length limits.
 */
using System.ComponentModel.DataAnnotations;
using Abp.AutoMapper;
using Abp.Application.Services.Dto;
using IwbZero.AppServiceBase;

namespace WePlatform.WeModel.Component.Dto
{
    [AutoMapTo(typeof(EngineComponentInfo))]
    [AutoMapFrom(typeof(EngineComponentInfo))]
    public class EngineComponentDto : EntityDto<string>
    {
        public string Name { get; set; }
        public string Parameters { get; set; }
        public string Description { get; set; }
        public string ComponentScript { get; set; }
        public string ComponentClass { get; set; }
        public string ComponentLib { get; set; }
        public string RegisterKey { get; set; }
    }
}
