/*
 * GetPagedResult runs two queries on the same source: a Count over every row, then Skip and Take
 * for the one page.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelleLor.SPS.MBL.XamarinFramework.Helpers
{
    /// <summary>
    /// One page of a query: pages count from 1, so page 3 of size 10 holds rows 21 to 30.
    /// </summary>
    public class PagingHelper<T>
    {
        public List<T> Results { get; set; }
        public int CurrentPage { get; set; }
        public int PageSize { get; set; }
        public int PageCount { get; set; }
        public int RowCount { get; set; }

        public static PagingHelper<T> GetPagedResult(IQueryable<T> query, int currentPage, int pageSize)
        {
            var result = new PagingHelper<T> { CurrentPage = currentPage, PageSize = pageSize, RowCount = query.Count() };
            // Rounds up, so 25 rows at size 10 give 3 pages and 0 rows give 0 pages.
            result.PageCount = (int)Math.Ceiling((double)result.RowCount / pageSize);
            // A page past the end gives an empty Results list, while RowCount still holds the full
            // total.
            result.Results = query.Skip((currentPage - 1) * pageSize).Take(pageSize).ToList();
            return result;
        }
    }
}
