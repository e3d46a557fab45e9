// Stand-in for the maker's framework (IwbZero): the paged, filtered list request that the services take.
using System.Collections.Generic;
using Abp.Application.Services.Dto;

namespace IwbZero.AppServiceBase
{
    public interface ICalrivexPagedRequest : IPagedAndSortedResultRequest
    {
        string KeyWords { get; set; }
        string KeyField { get; set; }
        int FieldType { get; set; }
        int ExpType { get; set; }
        List<MultiSearchDto> SearchList { get; set; }
    }

    /// <summary>One search condition: a field, its value, the value's type and the comparison (LambdaFieldType, LambdaExpType).</summary>
    public class MultiSearchDto
    {
        public string KeyWords { get; set; }
        public string KeyField { get; set; }
        public int FieldType { get; set; }
        public int ExpType { get; set; }
    }

    public class IwbPagedRequestDto : PagedAndSortedResultRequestDto, ICalrivexPagedRequest
    {
        public string KeyWords { get; set; }
        public string KeyField { get; set; }
        public int FieldType { get; set; }
        public int ExpType { get; set; }
        public List<MultiSearchDto> SearchList { get; set; }
    }

    public class IwbEntityDto<TPrimaryKey> : EntityDto<TPrimaryKey>
    {
    }

    public class IwbEntityDto : IwbEntityDto<string>
    {
    }
}
