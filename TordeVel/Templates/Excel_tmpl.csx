// Empty Excel workbook that DatabaseAccess copies for an Excel export before it creates its sheet
// there (CREATE TABLE through the Jet Excel stand-in); run by the build with Mono's csharp and NPOI.
using NPOI.HSSF.UserModel;
HSSFWorkbook book = new HSSFWorkbook();
book.CreateSheet("Tabelle1");
using (System.IO.FileStream fs = System.IO.File.Create(Args[0])) book.Write(fs);
