// Stand-in for the maker's framework (IwbZero), written from its callers: reading, writing and dropdown lists of .xlsx files with NPOI.
using System;
using System.IO;
using System.Text.RegularExpressions;
using Abp.UI;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;

namespace IwbZero.ToolCommon.FileHelpers
{
    /// <summary>
    /// Row numbers are NPOI's (0-based); column numbers are Excel's (1-based, A = 1), except in
    /// ConvertColumnName, which takes a 0-based index. Lists for dropdowns live on a data sheet
    /// under workbook names "_" + the list's name.
    /// </summary>
    public static class ExcelHelper
    {
        private const int LastRow = 65536;

        /// <summary>Opens an .xlsx file, read into memory so the file stays free.</summary>
        public static XSSFWorkbook CreateWorkBook07(string path)
        {
            if (!File.Exists(path)) throw new UserFriendlyException($"文件【{Path.GetFileName(path)}】不存在！");
            using (var stream = new MemoryStream(File.ReadAllBytes(path))) return new XSSFWorkbook(stream);
        }

        /// <summary>Writes the workbook to path/name, making the folder. Returns "" when saved, else the error.</summary>
        public static string SaveWorkBook(IWorkbook work, string path, string name)
        {
            try
            {
                Directory.CreateDirectory(path);
                using (var stream = new FileStream(Path.Combine(path, name), FileMode.Create, FileAccess.Write)) work.Write(stream, true);
                return "";
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        public static IRow GenerateRow(ISheet sheet, int rowIndex) => sheet.GetRow(rowIndex) ?? sheet.CreateRow(rowIndex);

        public static ICell GenerateCell(IRow row, int column) => row.GetCell(column - 1) ?? row.CreateCell(column - 1);

        public static ICell GenerateCell(ISheet sheet, int rowIndex, int column) => GenerateCell(GenerateRow(sheet, rowIndex), column);

        public static void SetValue(ICell cell, object value)
        {
            switch (value)
            {
                case null: cell.SetBlank(); break;
                case string s: cell.SetCellValue(s); break;
                case bool b: cell.SetCellValue(b); break;
                case DateTime d: cell.SetCellValue(d); break;
                case byte _: case short _: case int _: case long _: case float _: case double _: case decimal _:
                    cell.SetCellValue(Convert.ToDouble(value)); break;
                default: cell.SetCellValue(value.ToString()); break;
            }
        }

        /// <summary>Inserts count rows below row rowIndex, moving the rows under it down; the new rows take row rowIndex's height and styles.</summary>
        public static void InsertRows(ISheet sheet, int rowIndex, int count)
        {
            if (count <= 0) return;
            if (rowIndex < sheet.LastRowNum) sheet.ShiftRows(rowIndex + 1, sheet.LastRowNum, count, true, false);
            var template = sheet.GetRow(rowIndex);
            for (var i = 1; i <= count; i++)
            {
                var row = sheet.CreateRow(rowIndex + i);
                if (template == null) continue;
                row.Height = template.Height;
                if (template.RowStyle != null) row.RowStyle = template.RowStyle;
                foreach (var cell in template.Cells) row.CreateCell(cell.ColumnIndex).CellStyle = cell.CellStyle;
            }
        }

        public static CellRangeAddress GetCellRegion(int firstRow, int lastRow, int firstColumn, int lastColumn) =>
            new CellRangeAddress(firstRow, lastRow, firstColumn - 1, lastColumn - 1);

        /// <summary>Column letters of a 0-based index: 0 gives "A", 27 gives "AB".</summary>
        public static string ConvertColumnName(int index) => index < 0 ? "" : CellReference.ConvertNumToColString(index);

        /// <summary>
        /// Writes the texts of data's items in column index of the sheet (then index + 1, ...) and names
        /// that range after data; then does the same for every item that has items of its own.
        /// </summary>
        public static void BuildListData(ISheet sheet, DropdownListData data, ref int index)
        {
            if (data == null || data.Items.Count == 0) return;
            var column = index++;
            for (var i = 0; i < data.Items.Count; i++)
                GenerateRow(sheet, i).CreateCell(column).SetCellValue(data.Items[i].Text ?? data.Items[i].Name);
            var listName = ListName(data.Name);
            var name = sheet.Workbook.GetName(listName);
            if (name == null)
            {
                name = sheet.Workbook.CreateName();
                name.NameName = listName;
            }
            var letter = CellReference.ConvertNumToColString(column);
            name.RefersToFormula = $"'{sheet.SheetName}'!${letter}$1:${letter}${data.Items.Count}";
            foreach (var item in data.Items) BuildListData(sheet, item, ref index);
        }

        /// <summary>A dropdown over the list that BuildListData wrote under this name.</summary>
        public static IDataValidationConstraint CreateValidationConstraint(ISheet sheet, string listName) =>
            sheet.GetDataValidationHelper().CreateFormulaListConstraint(ListName(listName));

        /// <summary>A dropdown over the list whose name the formula works out for each cell (a dependent dropdown).</summary>
        public static IDataValidationConstraint CreateLinkValidationConstraint(ISheet sheet, string nameFormula) =>
            sheet.GetDataValidationHelper().CreateFormulaListConstraint($"INDIRECT(\"_\"&{nameFormula})");

        public static void SetCellDropdownList07(ISheet sheet, IDataValidationConstraint constraint, CellRangeAddress region, string prompt, string title)
        {
            var validation = sheet.GetDataValidationHelper().CreateValidation(constraint,
                new CellRangeAddressList(region.FirstRow, region.LastRow, region.FirstColumn, region.LastColumn));
            validation.SuppressDropDownArrow = true; // for .xlsx, true shows the arrow
            validation.ShowPromptBox = true;
            validation.CreatePromptBox(title, prompt);
            validation.ShowErrorBox = true;
            validation.CreateErrorBox(title, "请从下拉列表中选择！");
            sheet.AddValidationData(validation);
        }

        /// <summary>A dropdown of fixed texts over columns firstColumn to lastColumn, from row firstRow down.</summary>
        public static void SetCellDropdownList07(ISheet sheet, int firstColumn, int lastColumn, string[] list, string prompt, int firstRow, string title)
        {
            var constraint = sheet.GetDataValidationHelper().CreateExplicitListConstraint(list);
            SetCellDropdownList07(sheet, constraint, GetCellRegion(firstRow, LastRow, firstColumn, lastColumn), prompt, title);
        }

        private static string ListName(string name) => "_" + Regex.Replace(name ?? "", @"[^\p{L}\p{N}_.]", "_");
    }
}
