// Stand-in for the maker's framework (IwbZero), written from its callers: merged-cell lookup on an NPOI sheet.
using NPOI.SS.UserModel;

namespace IwbZero.ToolCommon.FileHelpers
{
    public static class ExcelExtension
    {
        /// <summary>
        /// Whether the cell at NPOI's 0-based row and column lies in a merged region; dimension gets
        /// that region's spans, or 1 by 1 when it does not.
        /// </summary>
        public static bool IsMergeCell(this ISheet sheet, int rowIndex, int columnIndex, ref Dimension dimension)
        {
            for (var i = 0; i < sheet.NumMergedRegions; i++)
            {
                var region = sheet.GetMergedRegion(i);
                if (!region.IsInRange(rowIndex, columnIndex)) continue;
                dimension.RowSpan = region.LastRow - region.FirstRow + 1;
                dimension.ColSpan = region.LastColumn - region.FirstColumn + 1;
                return true;
            }
            dimension.RowSpan = 1;
            dimension.ColSpan = 1;
            return false;
        }
    }

    /// <summary>How many rows and columns a cell covers.</summary>
    public struct Dimension
    {
        public int RowSpan { get; set; }
        public int ColSpan { get; set; }
    }
}
