using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using IwbZero.AppServiceBase;
using IwbZero.ToolCommon.Lambda;

namespace WePlatform
{
    /// <summary>
    /// The filter a paged request asks for: its key word and each search condition, all of which must hold.
    /// </summary>
    public static class PagedRequestFilter
    {
        /// <summary>
        /// The expression over <typeparamref name="T"/>, or null when nothing is to be filtered; the search conditions
        /// that <paramref name="skipSearch"/> picks out are left to the caller.
        /// </summary>
        public static Expression<Func<T, bool>> Of<T>(ICalrivexPagedRequest request, Func<MultiSearchDto, bool> skipSearch = null)
        {
            var conditions = new List<LambdaObject>();
            if (!string.IsNullOrEmpty(request.KeyWords))
            {
                conditions.Add(new LambdaObject
                {
                    FieldType = (LambdaFieldType)request.FieldType,
                    FieldName = request.KeyField,
                    FieldValue = request.KeyWords,
                    ExpType = (LambdaExpType)request.ExpType
                });
            }
            conditions.AddRange((request.SearchList ?? new List<MultiSearchDto>())
                .Where(item => !string.IsNullOrEmpty(item.KeyWords) && skipSearch?.Invoke(item) != true)
                .Select(item => new LambdaObject
                {
                    FieldType = (LambdaFieldType)item.FieldType,
                    FieldName = item.KeyField,
                    FieldValue = item.KeyWords,
                    ExpType = (LambdaExpType)item.ExpType
                }));
            return LambdaHelper.GetExp<T>(conditions);
        }
    }
}
