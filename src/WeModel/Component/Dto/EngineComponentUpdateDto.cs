/*
 * Input for editing a transaction component. The string Id from EntityDto picks the record, and
 * the other fields are mapped onto EngineComponentInfo after the same StringLength checks that
 * creation uses.
 */
using System;
using Abp.AutoMapper;
using Abp.Application.Services.Dto;

namespace WePlatform.WeModel.Component.Dto
{
    [AutoMapTo(typeof(EngineComponentInfo))]
    public class EngineComponentUpdateDto : EntityDto<string>
    {
        [System.ComponentModel.DataAnnotations.StringLength(50)]
        public string Name { get; set; }
        [System.ComponentModel.DataAnnotations.StringLength(1000)]
        public string Parameters { get; set; }
        [System.ComponentModel.DataAnnotations.StringLength(500)]
        public string Description { get; set; }
        /// <summary>
        /// Int32.MaxValue keeps the script practically unlimited in length, matching the create
        /// input.
        /// </summary>
        [System.ComponentModel.DataAnnotations.StringLength(Int32.MaxValue)]
        public string ComponentScript { get; set; }
        [System.ComponentModel.DataAnnotations.StringLength(100)]
        public string ComponentClass { get; set; }
        [System.ComponentModel.DataAnnotations.StringLength(100)]
        public string ComponentLib { get; set; }
        [System.ComponentModel.DataAnnotations.StringLength(100)]
        public string RegisterKey { get; set; }
    }
}
