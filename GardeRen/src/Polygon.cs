/*
 * Shows a dialog for editing polygon vertices in a three-column grid (row number, Xi, Yi). Points
 * can be saved to and loaded from XML files through ReadWriteApplication, or imported from the
 * first sheet of an Excel workbook. Loading and importing both resize the grid to the points read
 * and overwrite its data rows. Saving collects only rows where both coordinates are filled. Each
 * file dialog opens in the configured data directory, creating it first if it does not exist.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.IO;

using TordeVel;

namespace GardeRen
{
	/// <summary>
	/// Polygon.
	/// </summary>
	public class Polygon : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private C1.Win.C1FlexGrid.C1FlexGrid C1FG;
		private System.Windows.Forms.HelpProvider helpProvider1;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnLoad;
		private System.Windows.Forms.Button btnSave;
		private System.Windows.Forms.Button btnImport;
		/// <summary>
		/// Workbook object reused by every import; it is cleared before each load so earlier sheets
		/// do not remain.
		/// </summary>
		private C1.C1Excel.C1XLBook _book;	// Excel

		/// <summary>
		/// Supplies szBaseDir and szDataDir, which are joined to form the start directory of every
		/// file dialog.
		/// </summary>
		private CONFIG m_cnfData;
		private string m_CultureString = "de";
		/// <summary>
		/// Source of localized strings for error captions and form texts; an Excel import replaces
		/// it with one built for that call's culture.
		/// </summary>
		private PELRAVELResources res;

		/// <summary>
		/// 
		/// </summary>
		/// <param name="CultureString"></param>
		/// <param name="cnfData"></param>
		public Polygon(string CultureString,CONFIG cnfData)
		{
			//
			// Required for Windows Form Designer support
			//
			m_cnfData = cnfData;
			m_CultureString = CultureString;
			// Must run before the try block, because helpProvider1 and the controls that
			// ChangeTextInForm updates are created here.
			InitializeComponent();
			try 
			{
				Cursor=Cursors.WaitCursor;
				// The help file path is the application's startup folder plus whatever
				// MSIFILES.HELP returns for the software type and culture.
				helpProvider1.HelpNamespace = System.Windows.Forms.Application.StartupPath + MSIFILES.HELP(CONSTANTS.GetSwType(),m_CultureString);
				res = new PELRAVELResources(m_CultureString);
				res.ChangeTextInForm(this);
			}
			catch(System.Exception er)
			{
				System.Windows.Forms.MessageBox.Show(er.Message,res.GetString("ERROR"),MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			// Placed after the try/catch so the wait cursor is reset even when setup fails.
			Cursor=Cursors.Default;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// 
		/// </summary>
		private void InitializeComponent()
		{
			this.C1FG = new C1.Win.C1FlexGrid.C1FlexGrid();
			this.helpProvider1 = new System.Windows.Forms.HelpProvider();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnLoad = new System.Windows.Forms.Button();
			this.btnSave = new System.Windows.Forms.Button();
			this.btnImport = new System.Windows.Forms.Button();
			this._book = new C1.C1Excel.C1XLBook();
			((System.ComponentModel.ISupportInitialize)(this.C1FG)).BeginInit();
			this.SuspendLayout();
			// 
			// C1FG
			// 
			this.C1FG.AllowAddNew = true;
			this.C1FG.AllowSorting = C1.Win.C1FlexGrid.AllowSortingEnum.None;
			this.C1FG.ColumnInfo = "3,1,0,0,0,85,Columns:0{Caption:\"No.\";}\t1{Caption:\"Xi\";}\t2{Caption:\"Yi\";}\t";
			this.C1FG.Dock = System.Windows.Forms.DockStyle.Top;
			this.C1FG.Location = new System.Drawing.Point(0, 0);
			this.C1FG.Name = "C1FG";
			this.C1FG.Rows.Count = 2;
			this.C1FG.Rows.DefaultSize = 17;
			this.C1FG.Size = new System.Drawing.Size(522, 277);
			this.C1FG.TabIndex = 2;
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(396, 305);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(88, 40);
			this.btnCancel.TabIndex = 31;
			this.btnCancel.Tag = "Res=BTN_CANCEL";
			this.btnCancel.Text = "Abbrechen";
			// 
			// btnLoad
			// 
			this.btnLoad.Location = new System.Drawing.Point(12, 305);
			this.btnLoad.Name = "btnLoad";
			this.btnLoad.Size = new System.Drawing.Size(88, 40);
			this.btnLoad.TabIndex = 30;
			this.btnLoad.Tag = "Res=BTN_LOADPOLYGON";
			this.btnLoad.Text = "Laden";
			this.btnLoad.Click += new System.EventHandler(this.btnLoad_Click);
			// 
			// btnSave
			// 
			this.btnSave.Location = new System.Drawing.Point(135, 305);
			this.btnSave.Name = "btnSave";
			this.btnSave.Size = new System.Drawing.Size(88, 40);
			this.btnSave.TabIndex = 32;
			this.btnSave.Tag = "Res=BTN_SAVEPOLYGON";
			this.btnSave.Text = "Speichern";
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			// 
			// btnImport
			// 
			this.btnImport.Location = new System.Drawing.Point(255, 305);
			this.btnImport.Name = "btnImport";
			this.btnImport.Size = new System.Drawing.Size(88, 40);
			this.btnImport.TabIndex = 33;
			this.btnImport.Tag = "Res=BTN_IMPORTPOLYGON";
			this.btnImport.Text = "Importieren";
			this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
			// 
			// Polygon
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(522, 382);
			this.Controls.Add(this.btnImport);
			this.Controls.Add(this.btnSave);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnLoad);
			this.Controls.Add(this.C1FG);
			this.Name = "Polygon";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Polygon";
			((System.ComponentModel.ISupportInitialize)(this.C1FG)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// 
		/// </summary>
		/// <param name="szFile"></param>
		private void ReadFromFile(string szFile)
		{
			POLYGONDATA poly = new POLYGONDATA();
			ReadWriteApplication cReadWriteApp = new ReadWriteApplication();
			try 
			{
				if(cReadWriteApp.ReadPolygon(ref poly,szFile,CONSTANTS.GetSwType(),m_CultureString))
				{
					// Row 0 is the header, so n points need n+1 rows; for example, 4 points give 5
					// rows with data in rows 1 to 4. If ReadPolygon returns false, the grid is
					// left as it was.
					this.C1FG.Rows.Count = poly.Xi.Length + 1;
					// The bound checks both arrays, so arrays of different lengths cannot index
					// past the shorter one.
					for(int i=0;i < poly.Xi.Length && i < poly.Yi.Length;i++)
					{
						this.C1FG[i + 1,0] = i + 1;
						this.C1FG[i + 1,1] = poly.Xi[i];
						this.C1FG[i + 1,2] = poly.Yi[i];
					}
				}
			}
			catch(System.Exception er)
			{
				System.Windows.Forms.MessageBox.Show(er.Message,res.GetString("ERROR"),MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		/// <summary>
		/// 
		/// </summary>
		/// <param name="szFile"></param>
		private void SaveToFile(string szFile)
		{
			ReadWriteApplication cReadWriteApp = new ReadWriteApplication();
			POLYGONDATA poly = new POLYGONDATA();
			int iElements = 0;

			// The first pass counts rows with both X and Y set, so the arrays can be sized
			// exactly; the header row 0 is skipped.
			for(int i=1;i < this.C1FG.Rows.Count;i++)
			{
				if(this.C1FG[i,1] != null && this.C1FG[i,2] != null)
				{
					iElements++;
				}
			}
			// When no row is complete, WritePolygon is not called and no file is written.
			if(iElements > 0)
			{
				poly.Xi = new double[iElements];
				poly.Yi = new double[iElements];
				int iCount = 0;
				// The second pass packs the complete rows together; if rows 1 to 5 are filled but
				// row 3 lacks Y, four points are written and row 4 becomes element 2.
				for(int i=1;i < this.C1FG.Rows.Count;i++)
				{
					if(this.C1FG[i,1] != null && this.C1FG[i,2] != null)
					{
						poly.Xi[iCount] = System.Convert.ToDouble(this.C1FG[i,1]);
						poly.Yi[iCount] = System.Convert.ToDouble(this.C1FG[i,2]);
						iCount++;
					}
				}
				cReadWriteApp.WritePolygon(ref poly,szFile,CONSTANTS.GetSwType(),m_CultureString);
			}
		}
		
		/// <summary>
		/// 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnLoad_Click(object sender, System.EventArgs e)
		{
			string szFile = LoadDialog();
			// A null or blank path means the dialog was cancelled or rejected, so the grid is not
			// changed.
			if(szFile != null && szFile.Trim() != "")
			{
				ReadFromFile(szFile);
			}
		}
		/// <summary>
		/// 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnSave_Click(object sender, System.EventArgs e)
		{
			string szFile = SaveDialog();
			if(szFile != null && szFile.Trim() != "")
			{
				try
				{
					SaveToFile(szFile);
				}
				catch(System.Exception er)
				{
					System.Windows.Forms.MessageBox.Show(er.Message,res.GetString("ERROR"),MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}
		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		private string SaveDialog()
		{
			SaveFileDialog fn = new SaveFileDialog();
			fn.CheckFileExists = false;
			// The directory is created if missing so that the dialog can open in it.
			fn.InitialDirectory = m_cnfData.szBaseDir + "\\" + m_cnfData.szDataDir;
			if (!Directory.Exists(fn.InitialDirectory))
				Directory.CreateDirectory(fn.InitialDirectory);
			fn.RestoreDirectory = true;
			fn.CheckPathExists = true;
			fn.DefaultExt = ".xml";
			fn.Filter="Polygon (*.xml)|*.xml";
			fn.ValidateNames=true;
			fn.Title = "Polygon" ;
			fn.FileName = "";

			// Only an OK result with a trimmed file name longer than one character is accepted;
			// anything else returns null.
			if(fn.ShowDialog()==DialogResult.OK && fn.FileName != null 
				&& fn.FileName.Trim().Length > 1)
			{
				return(fn.FileName);
			}
			return null;
		}
		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		private string LoadDialog()
		{
			OpenFileDialog fn = new OpenFileDialog();
			fn.CheckFileExists = false;
			fn.InitialDirectory = m_cnfData.szBaseDir + "\\" + m_cnfData.szDataDir;
			if (!Directory.Exists(fn.InitialDirectory))
				Directory.CreateDirectory(fn.InitialDirectory);
			fn.RestoreDirectory = true;
			fn.CheckPathExists = true;
			fn.DefaultExt = ".xml";
			fn.Filter="Polygon (*.xml)|*.xml";
			fn.ValidateNames=true;
			fn.Title = "Polygon" ;
			fn.FileName = "";
			fn.Multiselect = false;
			if(fn.ShowDialog()==DialogResult.OK && fn.FileName != null 
				&& fn.FileName.Trim().Length > 1)
			{
				return(fn.FileName);
			}
			return null;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnImport_Click(object sender, System.EventArgs e)
		{
			// Uses the same start directory as load and save, but filters for .xls workbooks
			// instead of XML.
			OpenFileDialog fn = new OpenFileDialog();
			fn.CheckFileExists = false;
			fn.InitialDirectory = m_cnfData.szBaseDir + "\\" + m_cnfData.szDataDir;
			if (!Directory.Exists(fn.InitialDirectory))
				Directory.CreateDirectory(fn.InitialDirectory);
			fn.RestoreDirectory = true;
			fn.CheckPathExists = true;
			fn.DefaultExt = ".xls";
			fn.Filter="EXCEL (*.xls)|*.xls";
			fn.ValidateNames=true;
			fn.Title = "Polygon Import" ;
			fn.FileName = "";
			fn.Multiselect = false;
			if(fn.ShowDialog()==DialogResult.OK && fn.FileName != null 
				&& fn.FileName.Trim().Length > 1)
			{
				POLYGONDATA poly = new POLYGONDATA();
				// The grid is left as it was when the import reports failure or leaves either
				// array null.
				if(!ImportPolygonFromExcel(ref poly,fn.FileName.Trim(),CONSTANTS.GetSwType(),m_CultureString)
					|| poly.Xi == null || poly.Yi == null)
				{
					return;
				}

				// An empty point list from the import leaves only the header row.
				this.C1FG.Rows.Count = poly.Xi.Length + 1;
				for(int i=0;i < poly.Xi.Length && i < poly.Yi.Length;i++)
				{
					this.C1FG[i + 1,0] = i + 1;
					this.C1FG[i + 1,1] = poly.Xi[i];
					this.C1FG[i + 1,2] = poly.Yi[i];
				}
				// Column widths are fitted only after an import, not after loading from XML.
				this.C1FG.AutoSizeCols();

			}

		}
		/// <summary>
		/// 
		/// </summary>
		/// <param name="polyData"></param>
		/// <param name="szFile"></param>
		/// <param name="szSoftwareType"></param>
		/// <param name="szCulture"></param>
		/// <returns></returns>
		private bool ImportPolygonFromExcel(ref POLYGONDATA polyData, string szFile,string szSoftwareType,string szCulture)
		{
			try
			{
				res = new PELRAVELResources(szCulture);

				// A missing file shows a warning built from MSG_NOTEXIST, with &NAME& replaced by
				// the path, and returns false.
				if (!File.Exists(szFile))
				{
					string szMessage = res.GetString("MSG_NOTEXIST");
					if(szMessage != null) 
					{
						szMessage = szMessage.Replace("&NAME&",szFile);
					}
					MessageBox.Show(szMessage,"Info",MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				}
				_book.Clear();
				_book.Load(szFile);			

				if(_book.Sheets.Count > 0) 
				{
					C1.C1Excel.XLSheet sheet = _book.Sheets[0];
					// A sheet needs at least four rows and three columns; otherwise the method
					// returns true with polyData untouched, and the caller then sees null arrays
					// and stops.
					if(sheet.Rows.Count > 3 && sheet.Columns.Count > 2) 
					{
						int iCounter = 0;
						// Counts the first run of Double values in column 1, starting at row index
						// 3. Non-numeric cells before the first number are skipped, and the first
						// non-numeric cell after it ends the count; numbers in rows 3 to 5
						// followed by text in row 6 give 3.
						for (int iRow = 3; iRow < sheet.Rows.Count; iRow++)
						{
							C1.C1Excel.XLCell	cell1 = sheet.GetCell(iRow, 1);
							if (cell1.Value != null && cell1.Value.GetType() == typeof(Double))
							{
								iCounter++;
							}
							else if(iCounter > 0)
							{
								break;
							}
						}
						polyData = new POLYGONDATA();
						polyData.Xi = new double[iCounter];
						polyData.Yi = new double[iCounter];

						iCounter = 0;
						// Second pass takes X from column 1 and Y from column 2 of rows from
						// index 3 where X is a number and Y is non-null, until the arrays are full.
						for (int iRow = 3; iRow < sheet.Rows.Count; iRow++)
						{
							C1.C1Excel.XLCell	cell1 = sheet.GetCell(iRow, 1);
							C1.C1Excel.XLCell	cell2 = sheet.GetCell(iRow, 2);

							if (iCounter >= polyData.Xi.Length)
							{
								break;
							}
							if (cell1.Value != null && cell1.Value.GetType() == typeof(Double) && cell2.Value != null)
							{
								polyData.Xi[iCounter] = System.Convert.ToDouble(cell1.Value);
								polyData.Yi[iCounter] = System.Convert.ToDouble(cell2.Value);
								iCounter++;
							}
						}
					}
				}
				// Also reached when no numbers were found; the arrays then have zero length, and
				// the grid keeps only its header.
				return true;

			}
			catch (System.Exception ex)
			{
				MESSAGE.Exception(ex.Message);
			}
			return false;
		}
	}
}
