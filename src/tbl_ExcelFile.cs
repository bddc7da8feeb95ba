namespace DatabaseCore
{
    /// <summary>
    /// One imported spreadsheet record, as IExcelDao takes it; the first commit names no member.
    /// </summary>
    public class tbl_ExcelFile
    {
    }
}
