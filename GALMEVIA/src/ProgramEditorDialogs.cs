using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using TordeVel;

namespace GALMEVIA
{
    // KS9x programmers with their own block layout (no device code in the device list: codes past it)
    internal enum KSTYPES { KS408 = 55, KS22I = 56 };
    /// <summary>
    /// These values are taken from DEVICETYPE, so a cast between the two keeps the device code.
    /// </summary>
    internal enum ETH35XDEVTYPES { DEVTYPE_3504 = DEVICETYPE.E3504, DEVTYPE_3508 = DEVICETYPE.E3508 };

    /// <summary>Columns of the 350x segment grid (after the fixed columns).</summary>
    internal class SEG350X { internal const int TYPE = 2, TIME = 3, TGT = 4, HB = 5, RATE = 6, TGT2 = 7, HB2 = 8, RATE2 = 9; }
    /// <summary>Columns of the 240x segment grid (after the fixed columns).</summary>
    internal class SEG240X { internal const int TYPE = 2, TIME = 3, TGT = 4, HB = 5, RATE = 6, ENDTYPE = 7; }

    /// <summary>Name (and for the KS108 recipe number and segment count) of a new program.</summary>
    internal class NewProgram : Form
    {
        internal TextBox progNameTB = new TextBox { Location = new Point(130, 12), Size = new Size(240, 22) };
        internal Label labelRezeptNr = new Label { Name = "LBL_REZEPTNR", Text = "Rezept-Nr.", Location = new Point(12, 47), Size = new Size(115, 20) };
        internal ComboBox RezeptNrComboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(130, 44), Size = new Size(80, 22) };
        internal Label label1 = new Label { Name = "LBL_NOSEGM", Text = "Segmente", Location = new Point(12, 79), Size = new Size(115, 20) };
        internal ComboBox NoSegmComboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(130, 76), Size = new Size(80, 22) };
        internal Label label2 = new Label { Text = "(1 - 99)", Location = new Point(216, 79), Size = new Size(80, 20) };

        internal NewProgram(string szCulture)
        {
            Name = "NewProgram";
            Text = "Neues Programm";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = false;
            ClientSize = new Size(384, 150);
            // The items are "1" to "99", so index 9 preselects 10 segments.
            for (int i = 1; i < 100; i++)
                NoSegmComboBox.Items.Add(i.ToString());
            NoSegmComboBox.SelectedIndex = 9;
            Controls.AddRange(new Control[] { new Label { Name = "LBL_PROGNAME", Text = "Name", Location = new Point(12, 15), Size = new Size(115, 20) },
                progNameTB, labelRezeptNr, RezeptNrComboBox, label1, NoSegmComboBox, label2 });
            AlarmComentForm.AddButtons(this, 114);
            // Relabeling runs after all controls are added, so the texts set above are only
            // defaults.
            new PELRAVELResources(szCulture).ChangeTextInForm(this);
        }
    }

    /// <summary>A new number for the KS108 recipe shown.</summary>
    internal class NewRezeptNrForm : Form
    {
        internal ComboBox RezeptNrComboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(130, 12), Size = new Size(80, 22) };

        internal NewRezeptNrForm(string szCulture)
        {
            Name = "NewRezeptNrForm";
            Text = "Neue Rezept-Nr.";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = false;
            ClientSize = new Size(300, 84);
            Controls.AddRange(new Control[] { new Label { Name = "LBL_REZEPTNR", Text = "Rezept-Nr.", Location = new Point(12, 15), Size = new Size(115, 20) }, RezeptNrComboBox });
            AlarmComentForm.AddButtons(this, 48);
            new PELRAVELResources(szCulture).ChangeTextInForm(this);
            // The first number is preselected only when the caller chose none and the list has
            // entries.
            Shown += delegate { if (RezeptNrComboBox.SelectedIndex < 0 && RezeptNrComboBox.Items.Count > 0) RezeptNrComboBox.SelectedIndex = 0; };
        }
    }

    /// <summary>The new name (and KS108 recipe number) of the program shown.</summary>
    internal class NewNameForm : Form
    {
        internal TextBox OldNameTB = new TextBox { ReadOnly = true, Location = new Point(130, 12), Size = new Size(240, 22) };
        internal TextBox newNameTB = new TextBox { Location = new Point(130, 44), Size = new Size(240, 22) };
        internal Label label3 = new Label { Name = "LBL_REZEPTNR", Text = "Rezept-Nr.", Location = new Point(12, 79), Size = new Size(115, 20) };
        internal TextBox RezeptNrTB = new TextBox { Location = new Point(130, 76), Size = new Size(80, 22) };

        internal NewNameForm(string szCulture)
        {
            Name = "NewNameForm";
            Text = "Umbenennen";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = false;
            ClientSize = new Size(384, 150);
            Controls.AddRange(new Control[] { new Label { Name = "LBL_OLDNAME", Text = "Alter Name", Location = new Point(12, 15), Size = new Size(115, 20) }, OldNameTB,
                new Label { Name = "LBL_NEWNAME", Text = "Neuer Name", Location = new Point(12, 47), Size = new Size(115, 20) }, newNameTB, label3, RezeptNrTB });
            AlarmComentForm.AddButtons(this, 114);
            new PELRAVELResources(szCulture).ChangeTextInForm(this);
        }
    }

    /// <summary>
    /// Copies a KS108 recipe file (NNN_name.prf) of programmer ProgID between its folder on the PC
    /// and its recipe folder on the device: bUpload from the device to the PC, else from the PC to
    /// the device. In simulation mode the device folder is the simulation folder; otherwise the
    /// server's KS108EngTool item of the programmer's interface carries the file. LastCopiedFile is
    /// the PC side of the file copied, which the editor then reads.
    /// </summary>
    internal class SendRecipeFrm : Form
    {
        internal string LastCopiedFile = null;
        private ListBox m_List = new ListBox { Location = new Point(12, 12), Size = new Size(360, 200) };
        private Opc.Da.Server m_Server;
        private string m_ItemID;
        private string m_Error = "";

        internal SendRecipeFrm(ArrayList Programmer, short ProgID, Opc.Da.Server Server, PELRAVELResources Res, MSICONFIGSTRUCT ConfigData, ProgramEditor Editor, bool bUpload)
        {
            Name = "SendRecipeFrm";
            Text = bUpload ? "Upload" : "Download";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = false;
            ClientSize = new Size(384, 260);
            Controls.Add(m_List);
            AlarmComentForm.AddButtons(this, 224);
            Res.ChangeTextInForm(this);
            // When no entry matches, the default PROGRAMMER stays; its RecDir is treated as empty
            // below.
            PROGRAMMER prog = new PROGRAMMER();
            foreach (PROGRAMMER p in Programmer)
                if (p.ProgID == ProgID && p.DeviceType == 41)     // 41: the entries of the KS108 table
                {
                    prog = p;
                    break;
                }
            string szPath = Editor.SpurenKS108.Path == null ? "" : Editor.SpurenKS108.Path.Trim();
            string szRecDir = prog.RecDir == null ? "" : prog.RecDir.Trim();
            // A null szSimPath means the real device. In simulation the device folder is the
            // simulation path plus the recipe folder.
            string szSimPath = Editor.simCommMI.Checked ? Editor.m_SimulationPath.Trim() + "\\" + szRecDir : null;
            m_Server = Server;
            // For example, IfcNo 3 gives "PELRAVEL_Internals/KS108EngTool_3".
            m_ItemID = "PELRAVEL_Internals/KS108EngTool_" + prog.IfcNo.ToString();

            // the recipe files of the side the file is copied from; the server lists the device's
            // folder in detail, one file a line with its name last
            if (bUpload && szSimPath == null)
            {
                // A listing is a write followed by a read; when the write fails, Read is not
                // called and m_Error keeps the server's answer.
                byte[] list = Send(Encoding.Default.GetBytes("ListFiles: " + szRecDir)) ? Read() : null;
                if (list != null)
                    foreach (string szLine in Encoding.Default.GetString(list).Split('\n'))
                    {
                        // Only the last space-separated token is checked, so empty lines and lines
                        // not ending in a .prf name are skipped.
                        string[] parts = szLine.Trim().Split(' ');
                        if (parts[parts.Length - 1].EndsWith(".prf"))
                            m_List.Items.Add(parts[parts.Length - 1]);
                    }
                else    // the server refused the listing: the user is told why the list is empty
                    MessageBox.Show(Res.GetString("MSG_ERRORSTARTDOWNLOAD") + "\n\r" + m_Error, Res.GetString("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else if (Directory.Exists(bUpload ? szSimPath : szPath))
                foreach (string szFile in Directory.GetFiles(bUpload ? szSimPath : szPath, "*.prf"))
                    m_List.Items.Add(Path.GetFileName(szFile));

            // The copy runs while the dialog closes, and only after OK with a selection. The
            // dialog closes whether the copy worked or not.
            FormClosing += delegate
            {
                if (DialogResult != DialogResult.OK || m_List.SelectedIndex < 0)
                    return;
                string szFile = (string)m_List.SelectedItem;
                // The PC side is always the programmer's folder, in both directions.
                string szLocal = szPath + "\\" + szFile;
                bool bDone = true;
                try
                {
                    if (szSimPath != null)
                    {
                        // The target folder is created first, and File.Copy overwrites an existing
                        // file.
                        Directory.CreateDirectory(bUpload ? szPath : szSimPath);
                        if (bUpload)
                            File.Copy(szSimPath + "\\" + szFile, szLocal, true);
                        else
                            File.Copy(szLocal, szSimPath + "\\" + szFile, true);
                    }
                    else
                        bDone = bUpload ? Download(szRecDir + "/" + szFile, szLocal) : Upload(szLocal, szRecDir + "/" + szFile);
                }
                catch (Exception ex)
                {
                    m_Error = ex.Message;
                    bDone = false;
                }
                // LastCopiedFile stays null unless the copy succeeded.
                if (bDone)
                    LastCopiedFile = szLocal;
                else
                    MessageBox.Show(Res.GetString(bUpload ? "MSG_ERRORDOWNLOADING" : "MSG_ERRORUPLOADING") + "\n\r" + m_Error, Res.GetString("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            };
        }

        /// <summary>Writes a command or file bytes to the item; false with the server's answer in m_Error.</summary>
        private bool Send(byte[] value)
        {
            if (m_Server == null)
            {
                m_Error = "No server";
                return false;
            }
            // The client handle is the item ID's hash, the same one Read uses.
            Opc.IdentifiedResult[] results = m_Server.Write(new Opc.Da.ItemValue[] { new Opc.Da.ItemValue(m_ItemID) { ClientHandle = m_ItemID.GetHashCode(), Value = value } });
            // Only S_OK counts as success; with no results at all, m_Error is empty.
            if (results != null && results.Length > 0 && results[0].ResultID == Opc.ResultID.S_OK)
                return true;
            m_Error = (results == null || results.Length <= 0) ? "" : results[0].DiagnosticInfo + "\n\rResultID= " + results[0].ResultID.ToString();
            return false;
        }

        /// <summary>The item's answer to the last command: the bytes the device sent.</summary>
        private byte[] Read()
        {
            Opc.Da.ItemValueResult[] results = m_Server.Read(new Opc.Da.Item[] { new Opc.Da.Item { ItemName = m_ItemID, ClientHandle = m_ItemID.GetHashCode() } });
            // Values other than byte[] count as a failed read.
            if (results != null && results.Length > 0 && results[0].ResultID == Opc.ResultID.S_OK && results[0].Value is byte[])
                return (byte[])results[0].Value;
            m_Error = (results == null || results.Length <= 0) ? "" : results[0].DiagnosticInfo + "\n\rResultID= " + results[0].ResultID.ToString();
            return null;
        }

        /// <summary>
        /// The sequence is a start command, then "DownloadNextBytes" written and read until an
        /// answer holds the end marker, then the end command. The marker chunk is not written to
        /// the file, and a broken transfer leaves the bytes read so far in it.
        /// </summary>
        private bool Download(string szDeviceFile, string szLocal)
        {
            if (!Send(Encoding.Default.GetBytes("StartDownloadFile: " + szDeviceFile)))
                return false;
            bool bDone = false;
            using (FileStream fs = new FileStream(szLocal, FileMode.Create))
                while (Send(Encoding.Default.GetBytes("DownloadNextBytes")))
                {
                    byte[] bytes = Read();
                    if (bytes == null)
                        break;
                    if (Encoding.Default.GetString(bytes).IndexOf("NoMoreBytesToDownload") != -1)
                    {
                        bDone = true;
                        break;
                    }
                    fs.Write(bytes, 0, bytes.Length);
                }
            // The end command is sent even after a failed read. The result is true only when the
            // marker came and the end command was accepted.
            return Send(Encoding.Default.GetBytes("EndDownloadFile")) && bDone;
        }

        private bool Upload(string szLocal, string szDeviceFile)
        {
            if (!Send(Encoding.Default.GetBytes("StartUploadFile: " + szDeviceFile)))
                return false;
            // Each line is sent with "\r\n", so the device file gets CRLF line ends whatever the
            // PC file used.
            foreach (string szLine in File.ReadAllLines(szLocal, Encoding.Default))
                if (!Send(Encoding.Default.GetBytes(szLine + "\r\n")))
                    return false;
            return Send(Encoding.Default.GetBytes("EndUploadFile"));
        }
    }

    /// <summary>The KS108 recipe files of the programmer's folder; the selected one can be deleted.</summary>
    internal class FilemanagerKS108Frm : Form
    {
        private ListBox m_List = new ListBox { Location = new Point(12, 12), Size = new Size(360, 200) };

        internal FilemanagerKS108Frm(ArrayList Programmer, short ProgID, Opc.Da.Server Server, PELRAVELResources Res, MSICONFIGSTRUCT ConfigData, ProgramEditor Editor)
        {
            Name = "FilemanagerKS108Frm";
            Text = "KS108 Dateimanager";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = false;
            ClientSize = new Size(384, 260);
            PROGSPURENKS108 spuren = Editor.SpurenKS108;
            string szPath = spuren.Path == null ? "" : spuren.Path.Trim();
            Button del = new Button { Name = "BTN_DELETE", Text = "Löschen", Location = new Point(12, 224), Size = new Size(85, 26) };
            del.Click += delegate
            {
                if (m_List.SelectedIndex < 0 || MessageBox.Show(Res.GetString("MSG_DELETEPROG"), Res.GetString("MSG_SAFETY"), MessageBoxButtons.YesNo) != DialogResult.Yes)
                    return;
                // The list entry is removed only after File.Delete returns.
                File.Delete(szPath + "\\" + m_List.SelectedItem);
                m_List.Items.RemoveAt(m_List.SelectedIndex);
            };
            Button close = new Button { Name = "BTN_CLOSE", Text = "Schließen", DialogResult = DialogResult.Cancel, Location = new Point(287, 224), Size = new Size(85, 26) };
            Controls.AddRange(new Control[] { m_List, del, close });
            // Escape closes the dialog through the Cancel button.
            CancelButton = close;
            Res.ChangeTextInForm(this);
            if (Directory.Exists(szPath))
                foreach (string szFile in Directory.GetFiles(szPath, "*.prf"))
                    m_List.Items.Add(Path.GetFileName(szFile));
        }
    }

    /// <summary>Shows the status the server reports.</summary>
    internal class ServerStatusFrm : Form
    {
        internal DialogResult ShowDialog(Opc.Da.Server Server, PELRAVELResources Res)
        {
            Name = "ServerStatusFrm";
            Text = "Server";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(384, 160);
            TextBox info = new TextBox { Multiline = true, ReadOnly = true, Dock = DockStyle.Fill };
            Controls.Add(info);
            try
            {
                // When the server cannot be asked, the exception text is shown in place of the
                // status.
                Opc.Da.ServerStatus st = Server.GetStatus();
                info.Text = Server.Name + "\r\n" + st.VendorInfo + " " + st.ProductVersion + "\r\n" + st.ServerState + "\r\n" + st.StartTime + "\r\n" + st.StatusInfo;
            }
            catch (Exception ex)
            {
                info.Text = ex.Message;
            }
            Res.ChangeTextInForm(this);
            return ShowDialog();
        }
    }

    /// <summary>
    /// Prints the editor's charts and grids one below the other on a page; preview, printer and
    /// PDF file (the page as a JPEG image).
    /// </summary>
    internal class ProgramPrintClass
    {
        internal PrintDocument Document = new PrintDocument();
        private List<Bitmap> m_Pictures = new List<Bitmap>();
        private PELRAVELResources m_Res;

        internal ProgramPrintClass(PELRAVELResources Res)
        {
            m_Res = Res;
            Document.PrintPage += PrintPage;
        }

        internal PrinterSettings PrinterSettings { get { return Document.PrinterSettings; } set { Document.PrinterSettings = value; } }
        internal PageSettings PageSettings { get { return Document.DefaultPageSettings; } set { Document.DefaultPageSettings = value; } }

        /// <summary>Takes pictures of the charts and grids (null entries are left out); false when there is nothing to print.</summary>
        internal bool DrawTheDocument(Form Owner, C1.Win.C1Chart.C1Chart[] Charts, bool bLandscape, C1.Win.C1FlexGrid.C1FlexGrid[] Grids, bool bGrids)
        {
            m_Pictures.Clear();
            Document.DocumentName = Owner.Text;
            Document.DefaultPageSettings.Landscape = bLandscape;
            List<Control> ctrls = new List<Control>();
            if (Charts != null) ctrls.AddRange(Charts);
            if (bGrids && Grids != null) ctrls.AddRange(Grids);
            foreach (Control c in ctrls)
            {
                // Controls of zero size are skipped, because a Bitmap needs a positive width and
                // height.
                if (c == null || c.Width <= 0 || c.Height <= 0)
                    continue;
                Bitmap bmp = new Bitmap(c.Width, c.Height);
                c.DrawToBitmap(bmp, new Rectangle(0, 0, c.Width, c.Height));
                m_Pictures.Add(bmp);
            }
            return m_Pictures.Count > 0;
        }

        private void PrintPage(object sender, PrintPageEventArgs e)
        {
            DrawPage(e.Graphics, e.MarginBounds);
            // Everything goes on a single page.
            e.HasMorePages = false;
        }

        /// <summary>The pictures one below the other, each scaled to the width and its share of the height.</summary>
        private void DrawPage(Graphics g, Rectangle bounds)
        {
            int y = bounds.Top, nHeight = 0;
            foreach (Bitmap bmp in m_Pictures) nHeight += bmp.Height;
            foreach (Bitmap bmp in m_Pictures)
            {
                // The height term uses the summed height, so the stack fits the page. For example,
                // on a 1070 x 1564 area, pictures of 800 x 400 and 800 x 600 give min(1.3375,
                // 1.564) = 1.3375, drawn 535 and 802 high, 1337 in all.
                float scale = Math.Min((float)bounds.Width / bmp.Width, (float)bounds.Height / Math.Max(nHeight, 1));
                int h = (int)(bmp.Height * scale);
                g.DrawImage(bmp, bounds.Left, y, (int)(bmp.Width * scale), h);
                y += h;
            }
        }

        internal void ShowDialog(IWin32Window Owner)
        {
            using (PrintPreviewDialog dlg = new PrintPreviewDialog())
            {
                dlg.Document = Document;
                dlg.ShowDialog(Owner);
            }
        }

        internal void Print()
        {
            Document.Print();
        }

        /// <summary>Asks for the file name and writes the page as a one-page PDF file.</summary>
        internal void CreateProgrammerPdfFile(Form Owner, C1.Win.C1Chart.C1Chart[] Charts, C1.Win.C1FlexGrid.C1FlexGrid[] Grids)
        {
            if (!DrawTheDocument(Owner, Charts, false, Grids, true))
                return;
            using (SaveFileDialog dlg = new SaveFileDialog { Filter = "PDF (*.pdf)|*.pdf", DefaultExt = "pdf" })
            {
                if (dlg.ShowDialog(Owner) == DialogResult.OK)
                    WritePdf(dlg.FileName);
            }
        }

        /// <summary>A4 page (595 x 842 pt) holding the page picture as a JPEG image.</summary>
        internal void WritePdf(string szFile)
        {
            byte[] jpg;
            // 1190 x 1684 pixels is twice 595 x 842 points.
            using (Bitmap page = new Bitmap(1190, 1684))
            using (MemoryStream ms = new MemoryStream())
            {
                using (Graphics g = Graphics.FromImage(page))
                {
                    g.Clear(Color.White);
                    // A 60-pixel margin on each side leaves 1190 - 120 = 1070 by 1684 - 120 =
                    // 1564.
                    DrawPage(g, new Rectangle(60, 60, 1070, 1564));
                }
                page.Save(ms, ImageFormat.Jpeg);
                jpg = ms.ToArray();
            }
            using (FileStream fs = new FileStream(szFile, FileMode.Create))
            {
                List<long> offsets = new List<long>();
                Action<string> write = s => { byte[] b = Encoding.ASCII.GetBytes(s); fs.Write(b, 0, b.Length); };
                // The cm operator stretches the unit square of the image over the whole 595 x 842
                // page.
                string content = "q 595 0 0 842 0 0 cm /Im1 Do Q";
                write("%PDF-1.4\n");
                string[] objs = { "<< /Type /Catalog /Pages 2 0 R >>", "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                    "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /XObject << /Im1 5 0 R >> >> /Contents 4 0 R >>",
                    "<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream" };
                for (int i = 0; i < objs.Length; i++)
                {
                    // Each object's byte offset is taken before it is written, for the
                    // cross-reference table. Objects 1 to 4 come from this array and object 5 is
                    // the image.
                    offsets.Add(fs.Position);
                    write((i + 1) + " 0 obj\n" + objs[i] + "\nendobj\n");
                }
                offsets.Add(fs.Position);
                // DCTDecode takes the JPEG bytes as they are; the width and height must match the
                // bitmap, 1190 x 1684.
                write("5 0 obj\n<< /Type /XObject /Subtype /Image /Width 1190 /Height 1684 /ColorSpace /DeviceRGB /BitsPerComponent 8 /Filter /DCTDecode /Length " + jpg.Length + " >>\nstream\n");
                fs.Write(jpg, 0, jpg.Length);
                write("\nendstream\nendobj\n");
                long xref = fs.Position;
                // "0 6" covers the free entry 0 plus objects 1 to 5. Every entry is exactly 20
                // bytes: ten offset digits, the generation number, the type and " \n".
                StringBuilder sb = new StringBuilder("xref\n0 6\n0000000000 65535 f \n");
                foreach (long off in offsets) sb.Append(off.ToString("0000000000") + " 00000 n \n");
                // /Size 6 must match the entry count of the table, and startxref gives the table's
                // byte offset.
                sb.Append("trailer\n<< /Size 6 /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
                write(sb.ToString());
            }
        }
    }
}
