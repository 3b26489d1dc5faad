/*
 * Loads a process diagram from an XML file into the form's picture box. The reader streams the
 * file, and each element tag it knows becomes a NorlaRel figure. For each figure the code resolves
 * its item names through GetItemName, appends it to figures and a Clone() of it to figuresOrg, and
 * grows pictureBox1 until the figure fits. Figures that carry a WinForms control (button, input
 * field, charts, tables) have that control added to pictureBox1, and their mouse events are routed
 * to the shared BarDia_MouseClickEvent and BarDia_MouseMoveEvent handlers. Line charts marked
 * WithHistory are turned into history chart objects before they are stored. Any failure is
 * reported in one message, and the reader is closed and the picture box repainted in every case.
 */
using System;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using NorlaRel;

namespace GALMEVIA
{
  internal partial class ProcessDiagramForm : Form

  {
    /// <summary>
    /// Parses fn one element at a time and adds figures to the existing figures and figuresOrg
    /// lists without clearing them first. Each figure goes to both lists in the same order, so an
    /// entry in figures and its clone in figuresOrg are appended at matching positions. An
    /// exception stops the load, but figures already added stay in place.
    /// </summary>
    private void ReadXML(string fn)
    {
      // Declared outside the try so the finally block can close it even when the constructor or a
      // later read throws.
      System.Xml.XmlTextReader reader = null;

      try
      {
        int nPos, nPos1;

        // A splitter distance of 0 collapses Panel1 so the diagram gets the whole width.
        // AutoScroll on Panel2 shows scroll bars once CheckPictureBoxSize grows the picture box
        // past the panel.
        splitContainer1.Panel2.AutoScroll = true;
        splitContainer1.SplitterDistance = 0;

        // Resets the background to plain white with no image, so a file without a General element
        // is not drawn over an earlier diagram's background.
        pictureBox1.BackColor = Color.White;
        pictureBox1.BackgroundImage = null;
        pictureBox1.Visible = true;

        reader = new System.Xml.XmlTextReader(fn);
        // With no resolver, external DTDs and entities named in the file are never fetched.
        reader.XmlResolver = null;
        // Whitespace-only nodes are skipped, so Read() returns only markup nodes.
        reader.WhitespaceHandling = System.Xml.WhitespaceHandling.None;

        while (reader.Read())
        {
          System.Xml.XmlNodeType nType = reader.NodeType;

          // Only start elements are handled. End tags, text and comments pass through, and unknown
          // tag names fall through the switch and are ignored.
          if (nType == System.Xml.XmlNodeType.Element)
          {
            string Tag = reader.Name;

            // Each figure's ReadFrom is given the reader positioned on its element and consumes
            // that element's own data. The loop then continues from wherever ReadFrom leaves the
            // reader.
            switch (Tag)
            {
              case "General":
                {
                  // General attributes are read by position, not looked up by name. The cursor
                  // moves to the next attribute and its value is used only if the name matches, so
                  // a file with attributes in another order has them skipped. BackColor is a
                  // signed ARGB integer, for example -1 (0xFFFFFFFF) gives opaque white.
                  reader.MoveToNextAttribute();
                  if (reader.Name == "BackColor")
                  {
                    pictureBox1.BackColor = Color.FromArgb(Int32.Parse(reader.Value));
                  }

                  reader.MoveToNextAttribute();
                  if (reader.Name == "BackImage")
                  {
                    string BckImage = reader.Value;

                    // An empty or missing image name leaves the white background set above. A
                    // non-empty name is always rebuilt to point into m_ProcessPicPath, whatever
                    // folder it names.
                    if (!string.IsNullOrEmpty(BckImage))
                    {
                      // Finds the first ".\" in the stored path. If it is present the path is
                      // treated as relative, and the text after it becomes the file name.
                      nPos = BckImage.IndexOf(".\\");
                      if (nPos != -1)
                      {
                        nPos1 = BckImage.IndexOf(".\\PIC");

                        if (nPos1 != -1)
                        {
                          // Skips six characters from nPos: the two of ".\", the three of "PIC"
                          // and one separator. For example ".\PIC\valve.bmp" gives
                          // m_ProcessPicPath + "\valve.bmp".
                          BckImage = m_ProcessPicPath + "\\" + BckImage.Substring(nPos + 6);
                        }
                        else
                        {
                          // Drops only the leading ".\", for example ".\sub\valve.bmp" becomes
                          // m_ProcessPicPath + "\sub\valve.bmp", keeping any subfolder.
                          BckImage = m_ProcessPicPath + "\\" + BckImage.Substring(nPos + 2);
                        }
                      }
                      else
                      {
                        // For an absolute or bare path only the file name after the last backslash
                        // is kept, for example "C:\img\valve.bmp" becomes m_ProcessPicPath +
                        // "\valve.bmp".
                        nPos = BckImage.LastIndexOf("\\");
                        if (nPos != -1)
                        {
                          BckImage = m_ProcessPicPath + "\\" + BckImage.Substring(nPos + 1);
                        }
                        else
                        {
                          BckImage = m_ProcessPicPath + "\\" + BckImage;
                        }
                      }

                      // Image.FromFile throws if the file is missing or unreadable. The catch
                      // below then reports it and no later elements are read.
                      pictureBox1.BackgroundImage = Image.FromFile(BckImage);
                      pictureBox1.BackgroundImageLayout = ImageLayout.Stretch;
                    }

                    // Width and Height are read only inside the BackImage branch and only if they
                    // directly follow it in attribute order. Otherwise m_DiaWidth and m_DiaHeight
                    // keep their earlier values.
                    reader.MoveToNextAttribute();
                    if (reader.Name == "Width")
                    {
                      m_DiaWidth = Int32.Parse(reader.Value);
                    }

                    reader.MoveToNextAttribute();
                    if (reader.Name == "Height")
                    {
                      m_DiaHeight = Int32.Parse(reader.Value);
                    }
                  }

                }
                break;

              // The simple shapes below all follow the same order: read, resolve names, store in
              // both lists, then grow the picture box to fit.
              case "Line":

                NorlaRel.Line lin = new NorlaRel.Line();

                lin.ReadFrom(reader, null);

                // Replaces the stored item name with the result of GetItemName for the PID,
                // passing the stored name along. The same is done for each entry the figure's
                // Action writes to.
                lin.ItemParam.Itemname = GetItemName(lin.ItemParam.PID, lin.ItemParam.Itemname);

                foreach (NorlaRel.ITEMANDPID it in lin.Action.WriteItems)
                {
                  it.ItemName = GetItemName(it.Pid, it.ItemName);
                }

                figures.Add(lin);
                // The clone is taken after the names are resolved, so figuresOrg holds the
                // resolved names too.
                figuresOrg.Add(lin.Clone());

                // Location, Height and Width come from ReadFrom, so this check has to follow it.
                CheckPictureBoxSize(lin.Location, lin.Height, lin.Width);

                break;

              case "Circle":

                NorlaRel.Circle circ = new NorlaRel.Circle();

                circ.ReadFrom(reader, null);

                circ.ItemParam.Itemname = GetItemName(circ.ItemParam.PID, circ.ItemParam.Itemname);

                foreach (NorlaRel.ITEMANDPID it in circ.Action.WriteItems)
                {
                  it.ItemName = GetItemName(it.Pid, it.ItemName);
                }

                figures.Add(circ);
                figuresOrg.Add(circ.Clone());

                CheckPictureBoxSize(circ.Location, circ.Height, circ.Width);

                break;

              case "Square":

                NorlaRel.Square sq = new NorlaRel.Square();

                sq.ReadFrom(reader, null);

                sq.ItemParam.Itemname = GetItemName(sq.ItemParam.PID, sq.ItemParam.Itemname);

                foreach (NorlaRel.ITEMANDPID it in sq.Action.WriteItems)
                {
                  it.ItemName = GetItemName(it.Pid, it.ItemName);
                }

                figures.Add(sq);
                figuresOrg.Add(sq.Clone());

                CheckPictureBoxSize(sq.Location, sq.Height, sq.Width);

                break;

              case "Triangle":

                NorlaRel.Triangle tr = new NorlaRel.Triangle();

                tr.ReadFrom(reader, null);

                tr.ItemParam.Itemname = GetItemName(tr.ItemParam.PID, tr.ItemParam.Itemname);

                foreach (NorlaRel.ITEMANDPID it in tr.Action.WriteItems)
                {
                  it.ItemName = GetItemName(it.Pid, it.ItemName);
                }

                figures.Add(tr);
                figuresOrg.Add(tr.Clone());

                CheckPictureBoxSize(tr.Location, tr.Height, tr.Width);

                break;

              case "Textout":

                NorlaRel.Textout tx = new NorlaRel.Textout();

                tx.ReadFrom(reader, null);

                tx.ItemParam.Itemname = GetItemName(tx.ItemParam.PID, tx.ItemParam.Itemname);

                foreach (NorlaRel.ITEMANDPID it in tx.Action.WriteItems)
                {
                  it.ItemName = GetItemName(it.Pid, it.ItemName);
                }

                figures.Add(tx);
                figuresOrg.Add(tx.Clone());

                CheckPictureBoxSize(tx.Location, tx.Height, tx.Width);

                break;

              // TextInput and TextLabel skip the GetItemName step that the other figures go
              // through.
              case "TextInput":

                NorlaRel.TextInput tinp = new NorlaRel.TextInput();

                tinp.ReadFrom(reader, null);

                figures.Add(tinp);
                figuresOrg.Add(tinp.Clone());

                CheckPictureBoxSize(tinp.Location, tinp.Height, tinp.Width);

                // The input field is a real control, so it has to become a child of pictureBox1 to
                // be shown and receive input over the diagram.
                pictureBox1.Controls.Add(tinp.TextInputField);
                // SetButtonEvents takes a ButtonClass, so this call compiles only because
                // TextInput converts to ButtonClass. It gets the same shared mouse handlers as a
                // button.
                SetButtonEvents(tinp);

                break;

              case "TextLabel":

                NorlaRel.TextLabel tlabel = new NorlaRel.TextLabel();

                tlabel.ReadFrom(reader, null);

                figures.Add(tlabel);
                figuresOrg.Add(tlabel.Clone());

                CheckPictureBoxSize(tlabel.Location, tlabel.Height, tlabel.Width);

                break;

              case "Button":

                NorlaRel.ButtonClass btn = new NorlaRel.ButtonClass();

                btn.ReadFrom(reader, null);

                btn.ItemParam.Itemname = GetItemName(btn.ItemParam.PID, btn.ItemParam.Itemname);

                foreach (NorlaRel.ITEMANDPID it in btn.Action.WriteItems)
                {
                  it.ItemName = GetItemName(it.Pid, it.ItemName);
                }

                figures.Add(btn);
                figuresOrg.Add(btn.Clone());

                CheckPictureBoxSize(btn.Location, btn.Height, btn.Width);

                // The button's control is hosted on the picture box the same way as the input
                // field, then its mouse events are wired.
                pictureBox1.Controls.Add(btn.ProcessButton);
                SetButtonEvents(btn);

                break;

              case "Bardia":

                NorlaRel.BarDiaClass Bardia = new NorlaRel.BarDiaClass();

                Bardia.ReadFrom(reader, null);

                Bardia.ItemParam.Itemname = GetItemName(Bardia.ItemParam.PID, Bardia.ItemParam.Itemname);

                foreach (NorlaRel.ITEMANDPID it in Bardia.Action.WriteItems)
                {
                  it.ItemName = GetItemName(it.Pid, it.ItemName);
                }

                figures.Add(Bardia);
                figuresOrg.Add(Bardia.Clone());

                CheckPictureBoxSize(Bardia.Location, Bardia.Height, Bardia.Width);

                // The chart control sits on the picture box, and its mouse events reach the form
                // through SetBarDiaEvents.
                pictureBox1.Controls.Add(Bardia.BarChart);

                SetBarDiaEvents(Bardia);

                break;

              // Both tag names build the same LineDiaClass. It is used as it is unless WithHistory
              // is set, in which case it becomes a LineDia2His.
              case "Linedia":
              case "LineDiaC1":

                NorlaRel.LineDiaClass linediaC1 = new NorlaRel.LineDiaClass();

                linediaC1.ReadFrom(reader, null);

                // Both item lists have two names resolved per entry, the one inside ItemAndPid and
                // the entry's own Itemname.
                foreach (NorlaRel.LineItemparam it in linediaC1.ItemParam1)
                {
                  it.ItemAndPid.ItemName = GetItemName(it.ItemAndPid.Pid, it.ItemAndPid.ItemName);
                  it.Itemname = GetItemName(it.PID, it.Itemname);
                }

                foreach (NorlaRel.LineItemparam it in linediaC1.ItemParam2)
                {
                  it.ItemAndPid.ItemName = GetItemName(it.ItemAndPid.Pid, it.ItemAndPid.ItemName);
                  it.Itemname = GetItemName(it.PID, it.Itemname);
                }

                foreach (NorlaRel.ITEMANDPID it in linediaC1.Action.WriteItems)
                {
                  it.ItemName = GetItemName(it.Pid, it.ItemName);
                }

                // Names are resolved before this branch, so the history copy below takes over
                // already-resolved names.
                if (!linediaC1.WithHistory)
                {
                  figures.Add(linediaC1);
                  figuresOrg.Add(linediaC1.Clone());

                  CheckPictureBoxSize(linediaC1.Location, linediaC1.Height, linediaC1.Width);

                  pictureBox1.Controls.Add(linediaC1.LineChart);

                  SetLineDiaC1Events(linediaC1);
                }
                else
                {
                  // The history chart is filled from the parsed chart property by property rather
                  // than read from the file. Only the shown properties carry over.
                  NorlaRel.LineDia2His His_Line = new NorlaRel.LineDia2His();

                  His_Line.Border = linediaC1.Border;
                  His_Line.ChartColor = linediaC1.ChartColor;
                  His_Line.ChartFont = linediaC1.ChartFont;
                  His_Line.ForeColor = linediaC1.ForeColor;
                  His_Line.Height = linediaC1.Height;

                  // DisplayTime is taken as minutes. For example 30 makes the window run from 30
                  // minutes before now up to the moment of loading.
                  TimeSpan Diatime = new TimeSpan(0, linediaC1.DisplayTime, 0);
                  His_Line.LastEndTime = DateTime.Now;
                  His_Line.LastStartTime = His_Line.LastEndTime.Subtract(Diatime);

                  // Reduction is off both for the chart and, further down, for each item through
                  // REDUCTIONMODE.NONE.
                  His_Line.UseReduction = false;

                  His_Line.Width = linediaC1.Width;
                  His_Line.Y2AxisText = linediaC1.Y2AxisText;
                  His_Line.YAxisText = linediaC1.YAxisText;
                  His_Line.Header = linediaC1.Header;
                  His_Line.Anchor0 = linediaC1.Anchor0;

                  // An empty source list yields a zero-length array rather than null, so later
                  // loops over ItemParam1 and ItemParam2 still work.
                  if (linediaC1.ItemParam1.Length > 0)
                  {
                    His_Line.ItemParam1 = new HisLineItemparam[linediaC1.ItemParam1.Length];

                    // A new HisLineItemparam and HISITEMANDPID are created for each entry, so the
                    // history chart does not share item objects with linediaC1.
                    for (int i = 0; i < His_Line.ItemParam1.Length; i++)
                    {
                      His_Line.ItemParam1[i] = new HisLineItemparam();
                      His_Line.ItemParam1[i].ItemAndPid = new HISITEMANDPID();

                      His_Line.ItemParam1[i].ItemAndPid.ItemName = linediaC1.ItemParam1[i].ItemAndPid.ItemName;
                      His_Line.ItemParam1[i].ItemAndPid.Pid = linediaC1.ItemParam1[i].ItemAndPid.Pid;
                      His_Line.ItemParam1[i].ItemAndPid.ReductionMode = TordeVel.REDUCTIONMODE.NONE;

                      His_Line.ItemParam1[i].Itemname = linediaC1.ItemParam1[i].Itemname;
                      His_Line.ItemParam1[i].PID = linediaC1.ItemParam1[i].PID;
                      His_Line.ItemParam1[i].ErrorColor = linediaC1.ItemParam1[i].ErrorColor;
                      His_Line.ItemParam1[i].LineColor = linediaC1.ItemParam1[i].LineColor;
                      His_Line.ItemParam1[i].NoDecimals = linediaC1.ItemParam1[i].NoDecimals;
                      His_Line.ItemParam1[i].Unit = linediaC1.ItemParam1[i].Unit;
                    }
                  }
                  else
                  {
                    His_Line.ItemParam1 = new HisLineItemparam[0];
                  }

                  if (linediaC1.ItemParam2.Length > 0)
                  {
                    His_Line.ItemParam2 = new HisLineItemparam[linediaC1.ItemParam2.Length];

                    for (int i = 0; i < His_Line.ItemParam2.Length; i++)
                    {
                      His_Line.ItemParam2[i] = new HisLineItemparam();
                      His_Line.ItemParam2[i].ItemAndPid = new HISITEMANDPID();

                      His_Line.ItemParam2[i].ItemAndPid.ItemName = linediaC1.ItemParam2[i].ItemAndPid.ItemName;
                      His_Line.ItemParam2[i].ItemAndPid.Pid = linediaC1.ItemParam2[i].ItemAndPid.Pid;
                      His_Line.ItemParam2[i].ItemAndPid.ReductionMode = TordeVel.REDUCTIONMODE.NONE;

                      His_Line.ItemParam2[i].Itemname = linediaC1.ItemParam2[i].Itemname;
                      His_Line.ItemParam2[i].PID = linediaC1.ItemParam2[i].PID;
                      His_Line.ItemParam2[i].ErrorColor = linediaC1.ItemParam2[i].ErrorColor;
                      His_Line.ItemParam2[i].LineColor = linediaC1.ItemParam2[i].LineColor;
                      His_Line.ItemParam2[i].NoDecimals = linediaC1.ItemParam2[i].NoDecimals;
                      His_Line.ItemParam2[i].Unit = linediaC1.ItemParam2[i].Unit;
                    }
                  }
                  else
                  {
                    His_Line.ItemParam2 = new HisLineItemparam[0];
                  }

                  // The anchor of the parsed chart control carries over to the new history chart
                  // control.
                  His_Line.LineChart.Anchor = linediaC1.LineChart.Anchor;

                  // Called only after every property, item array and the anchor are set. Only then
                  // is the figure stored, cloned and its control added.
                  His_Line.InitParameters();

                  figures.Add(His_Line);
                  figuresOrg.Add(His_Line.Clone());

                  // Uses the Location of His_Line itself, as it stands after InitParameters, when
                  // growing the picture box.
                  CheckPictureBoxSize(His_Line.Location, His_Line.Height, His_Line.Width);

                  pictureBox1.Controls.Add(His_Line.LineChart);

                  // His_Line is a LineDia2His, so the matching SetLineDiaEvents overload is chosen
                  // at compile time.
                  SetLineDiaEvents(His_Line);
                }

                break;

              case "LineDiaPELRAVEL":

                NorlaRel.LineDia linedia = new NorlaRel.LineDia();

                linedia.ReadFrom(reader, null);

                foreach (NorlaRel.LineItemparam it in linedia.ItemParam1)
                {
                  it.ItemAndPid.ItemName = GetItemName(it.ItemAndPid.Pid, it.ItemAndPid.ItemName);
                  it.Itemname = GetItemName(it.PID, it.Itemname);
                }

                foreach (NorlaRel.LineItemparam it in linedia.ItemParam2)
                {
                  it.ItemAndPid.ItemName = GetItemName(it.ItemAndPid.Pid, it.ItemAndPid.ItemName);
                  it.Itemname = GetItemName(it.PID, it.Itemname);
                }

                foreach (NorlaRel.ITEMANDPID it in linedia.Action.WriteItems)
                {
                  it.ItemName = GetItemName(it.Pid, it.ItemName);
                }

                // The same conversion as in the Linedia case, but the result is a LineDia1His
                // built from a LineDia.
                if (!linedia.WithHistory)
                {
                  figures.Add(linedia);
                  figuresOrg.Add(linedia.Clone());

                  CheckPictureBoxSize(linedia.Location, linedia.Height, linedia.Width);

                  pictureBox1.Controls.Add(linedia.LineChart);

                  SetLineDiaEvents(linedia);
                }
                else
                {
                  //Convert it to history version
                  NorlaRel.LineDia1His His_Line = new NorlaRel.LineDia1His();

                  // Copies the same set of visual properties as the Linedia branch. The window
                  // length again comes from DisplayTime in minutes.
                  His_Line.Border = linedia.Border;
                  His_Line.ChartColor = linedia.ChartColor;
                  His_Line.ChartFont = linedia.ChartFont;
                  His_Line.ForeColor = linedia.ForeColor;
                  His_Line.Height = linedia.Height;

                  TimeSpan Diatime = new TimeSpan(0, linedia.DisplayTime, 0);
                  His_Line.LastEndTime = DateTime.Now;
                  His_Line.LastStartTime = His_Line.LastEndTime.Subtract(Diatime);

                  His_Line.UseReduction = false;
                  
                  His_Line.Width = linedia.Width;
                  His_Line.Y2AxisText = linedia.Y2AxisText;
                  His_Line.YAxisText = linedia.YAxisText;
                  His_Line.Header = linedia.Header;
                  His_Line.Anchor0 = linedia.Anchor0;

                  if (linedia.ItemParam1.Length > 0)
                  {
                    His_Line.ItemParam1 = new HisLineItemparam[linedia.ItemParam1.Length];

                    for (int i = 0; i < His_Line.ItemParam1.Length; i++)
                    {
                      His_Line.ItemParam1[i] = new HisLineItemparam();
                      His_Line.ItemParam1[i].ItemAndPid = new HISITEMANDPID();

                      His_Line.ItemParam1[i].ItemAndPid.ItemName = linedia.ItemParam1[i].ItemAndPid.ItemName;
                      His_Line.ItemParam1[i].ItemAndPid.Pid = linedia.ItemParam1[i].ItemAndPid.Pid;
                      His_Line.ItemParam1[i].ItemAndPid.ReductionMode = TordeVel.REDUCTIONMODE.NONE;

                      His_Line.ItemParam1[i].Itemname = linedia.ItemParam1[i].Itemname;
                      His_Line.ItemParam1[i].PID = linedia.ItemParam1[i].PID;
                      His_Line.ItemParam1[i].ErrorColor = linedia.ItemParam1[i].ErrorColor;
                      His_Line.ItemParam1[i].LineColor = linedia.ItemParam1[i].LineColor;
                      His_Line.ItemParam1[i].NoDecimals = linedia.ItemParam1[i].NoDecimals;
                      His_Line.ItemParam1[i].Unit = linedia.ItemParam1[i].Unit;
                    }
                  }
                  else
                  {
                    His_Line.ItemParam1 = new HisLineItemparam[0];
                  }

                  if (linedia.ItemParam2.Length > 0)
                  {
                    His_Line.ItemParam2 = new HisLineItemparam[linedia.ItemParam2.Length];

                    for (int i = 0; i < His_Line.ItemParam2.Length; i++)
                    {
                      His_Line.ItemParam2[i] = new HisLineItemparam();
                      His_Line.ItemParam2[i].ItemAndPid = new HISITEMANDPID();

                      His_Line.ItemParam2[i].ItemAndPid.ItemName = linedia.ItemParam2[i].ItemAndPid.ItemName;
                      His_Line.ItemParam2[i].ItemAndPid.Pid = linedia.ItemParam2[i].ItemAndPid.Pid;
                      His_Line.ItemParam2[i].ItemAndPid.ReductionMode = TordeVel.REDUCTIONMODE.NONE;

                      His_Line.ItemParam2[i].Itemname = linedia.ItemParam2[i].Itemname;
                      His_Line.ItemParam2[i].PID = linedia.ItemParam2[i].PID;
                      His_Line.ItemParam2[i].ErrorColor = linedia.ItemParam2[i].ErrorColor;
                      His_Line.ItemParam2[i].LineColor = linedia.ItemParam2[i].LineColor;
                      His_Line.ItemParam2[i].NoDecimals = linedia.ItemParam2[i].NoDecimals;
                      His_Line.ItemParam2[i].Unit = linedia.ItemParam2[i].Unit;
                    }
                  }
                  else
                  {
                    His_Line.ItemParam2 = new HisLineItemparam[0];
                  }

                  His_Line.LineChart.Anchor = linedia.LineChart.Anchor;

                  His_Line.InitParameters();

                  figures.Add(His_Line);
                  figuresOrg.Add(His_Line.Clone());

                  CheckPictureBoxSize(His_Line.Location, His_Line.Height, His_Line.Width);

                  pictureBox1.Controls.Add(His_Line.LineChart);

                  SetLineDiaEvents(His_Line);
                }

                break;

              // History charts stored as such in the file are read directly. They go through name
              // resolution but have no Action write items to resolve.
              case "LineDia1His":

                NorlaRel.LineDia1His hisline1 = new NorlaRel.LineDia1His();

                hisline1.ReadFrom(reader, null);

                // Resolves both names of each history item, as for the live line charts above.
                foreach (NorlaRel.HisLineItemparam it in hisline1.ItemParam1)
                {
                  it.ItemAndPid.ItemName = GetItemName(it.ItemAndPid.Pid, it.ItemAndPid.ItemName);
                  it.Itemname = GetItemName(it.PID, it.Itemname);
                }

                foreach (NorlaRel.HisLineItemparam it in hisline1.ItemParam2)
                {
                  it.ItemAndPid.ItemName = GetItemName(it.ItemAndPid.Pid, it.ItemAndPid.ItemName);
                  it.Itemname = GetItemName(it.PID, it.Itemname);
                }
                
                figures.Add(hisline1);
                figuresOrg.Add(hisline1.Clone());

                CheckPictureBoxSize(hisline1.Location, hisline1.Height, hisline1.Width);

                pictureBox1.Controls.Add(hisline1.LineChart);

                SetLineDiaEvents(hisline1);

                break;

              // Handled like LineDia1His but with the LineDia2His type. SetLineDiaEvents picks its
              // overload for that type.
              case "LineDia2His":

                NorlaRel.LineDia2His hisline = new NorlaRel.LineDia2His();

                hisline.ReadFrom(reader, null);

                foreach (NorlaRel.HisLineItemparam it in hisline.ItemParam1)
                {
                  it.ItemAndPid.ItemName = GetItemName(it.ItemAndPid.Pid, it.ItemAndPid.ItemName);
                  it.Itemname = GetItemName(it.PID, it.Itemname);
                }

                foreach (NorlaRel.HisLineItemparam it in hisline.ItemParam2)
                {
                  it.ItemAndPid.ItemName = GetItemName(it.ItemAndPid.Pid, it.ItemAndPid.ItemName);
                  it.Itemname = GetItemName(it.PID, it.Itemname);
                }

                figures.Add(hisline);
                figuresOrg.Add(hisline.Clone());

                CheckPictureBoxSize(hisline.Location, hisline.Height, hisline.Width);

                pictureBox1.Controls.Add(hisline.LineChart);

                SetLineDiaEvents(hisline);

                break;
              // Both the table's displayed Items and its Action write items get their names
              // resolved before the table is stored.
              case "TableDia":

                NorlaRel.TableDiaClass tab = new NorlaRel.TableDiaClass();

                tab.ReadFrom(reader, null);

                foreach (NorlaRel.ITEMANDPID it in tab.Items)
                {
                  it.ItemName = GetItemName(it.Pid, it.ItemName);
                }

                foreach (NorlaRel.ITEMANDPID it in tab.Action.WriteItems)
                {
                  it.ItemName = GetItemName(it.Pid, it.ItemName);
                }

                figures.Add(tab);
                figuresOrg.Add(tab.Clone());

                CheckPictureBoxSize(tab.Location, tab.Height, tab.Width);

                pictureBox1.Controls.Add(tab.TableChart);

                SetTableDiaEvents(tab);

                break;

              case "TableDia1":

                NorlaRel.TableDia1Class tab1 = new NorlaRel.TableDia1Class();

                tab1.ReadFrom(reader, null);

                // TableDia1 keeps its items per column, so resolution walks every column's Items
                // list.
                foreach (NorlaRel.TABLECOLS tcol in tab1.COLS)
                {
                  foreach (NorlaRel.ITEMANDPID it in tcol.Items)
                  {
                    it.ItemName = GetItemName(it.Pid, it.ItemName);
                  }
                }

                foreach (NorlaRel.ITEMANDPID it in tab1.Action.WriteItems)
                {
                  it.ItemName = GetItemName(it.Pid, it.ItemName);
                }
                               
                figures.Add(tab1);
                figuresOrg.Add(tab1.Clone());

                CheckPictureBoxSize(tab1.Location, tab1.Height, tab1.Width);

                pictureBox1.Controls.Add(tab1.TableChart);

                SetTableDiaEvents(tab1);

                break;

              // Each history table column holds a single Item, resolved on its own.
              case "TableDiaHis":

                NorlaRel.TableDiaHisClass tab2 = new NorlaRel.TableDiaHisClass();

                tab2.ReadFrom(reader, null);

                // No Action write items are resolved for this table type, unlike the other table
                // cases.
                foreach (NorlaRel.HISTABLECOLS tcol in tab2.Cols)
                {
                  tcol.Item.ItemName = GetItemName(tcol.Item.Pid, tcol.Item.ItemName);
                }

                figures.Add(tab2);
                figuresOrg.Add(tab2.Clone());

                CheckPictureBoxSize(tab2.Location, tab2.Height, tab2.Width);

                pictureBox1.Controls.Add(tab2.TableChart);

                SetTableDiaEvents(tab2);

                break;

              // Handled like TableDiaHis, with one Item per column.
              case "TableDiaAlr":

                NorlaRel.TableDiaAlrClass tab3 = new NorlaRel.TableDiaAlrClass();

                tab3.ReadFrom(reader, null);

                foreach (NorlaRel.ALRTABLECOLS tcol in tab3.Cols)
                {
                  tcol.Item.ItemName = GetItemName(tcol.Item.Pid, tcol.Item.ItemName);
                }

                figures.Add(tab3);
                figuresOrg.Add(tab3.Clone());

                CheckPictureBoxSize(tab3.Location, tab3.Height, tab3.Width);

                pictureBox1.Controls.Add(tab3.TableChart);

                // This type has no Set…Events helper. It is wired here to the same shared click
                // and move handlers.
                tab3.MouseClickEvent += new NorlaRel.TableDiaAlrClass.MouseClick(BarDia_MouseClickEvent);
                tab3.MouseMoveEvent += new NorlaRel.TableDiaAlrClass.MouseMove(BarDia_MouseMoveEvent);

                break;
            }
          }
        }

        // Reached only if the whole file was read without an exception.
        pictureBox1.Visible = true;
      }
      catch (Exception e)
      {
        // Builds the message from two resource strings, the file name in quotes, and the full
        // exception text with its stack trace.
        StringBuilder s = new StringBuilder(m_Res.GetString("MSG_PROGDIAERROR"));

        s.Append(m_Res.GetString("MSG_PROGDIAERROR2") + " ('");
        s.Append(fn);
        s.Append("')\nDetails:\n");
        s.Append(e.ToString());

        // Shows the combined text through TordeVel.MESSAGE.Exception. The exception is not
        // rethrown, so the caller continues with whatever was loaded.
        TordeVel.MESSAGE.Exception(s.ToString());
      }
      finally
      {
        // The reader is null only if an exception came before it was created.
        if (reader != null)
        {
          reader.Close();
        }

        // Runs after success or failure so that figures loaded up to that point are drawn.
        pictureBox1.Invalidate();
      }
    }

    /// <summary>
    /// Only enlarges pictureBox1 so the figure's right and bottom edges fit, and never shrinks it.
    /// Box sizes are therefore the maximum over all figures loaded. For example Location (100,50),
    /// Width 200, Height 80 on a 250×200 box sets Width to 300 and leaves Height at 200, since 130
    /// fits.
    /// </summary>
    private void CheckPictureBoxSize(Point Location, float Height, float Width)
    {
      if ((Location.X + Width) > (pictureBox1.Width))
      {
        // The cast drops any fraction, for example a right edge of 300.7 sets the width to 300.
        pictureBox1.Width = (int)(Location.X + Width);
      }

      if ((Location.Y + Height) > (pictureBox1.Height))
      {
        pictureBox1.Height = (int)(Location.Y + Height);
      }
    }

    /// <summary>
    /// Routes the chart's click and move events to the form's shared handlers. Each call adds
    /// another subscription, so calling it twice for one figure runs the handlers twice.
    /// </summary>
    private void SetBarDiaEvents(NorlaRel.BarDiaClass barDia)
    {
      barDia.MouseClickEvent += new NorlaRel.BarDiaClass.MouseClick(BarDia_MouseClickEvent);
      barDia.MouseMoveEvent += new NorlaRel.BarDiaClass.MouseMove(BarDia_MouseMoveEvent);
    }

    /// <summary>
    /// Each helper from here on does the same wiring. There is one overload per figure class
    /// because each class declares its own MouseClick and MouseMove delegate types.
    /// </summary>
    private void SetLineDiaEvents(NorlaRel.LineDia LineDia)
    {
      LineDia.MouseClickEvent += new NorlaRel.LineDia.MouseClick(BarDia_MouseClickEvent);
      LineDia.MouseMoveEvent += new NorlaRel.LineDia.MouseMove(BarDia_MouseMoveEvent);
    }

    /// <summary>
    /// Separate name because LineDiaClass is a different class from LineDia. It is used only for
    /// the Linedia and LineDiaC1 charts without history.
    /// </summary>
    private void SetLineDiaC1Events(NorlaRel.LineDiaClass LineDia)
    {
      LineDia.MouseClickEvent += new NorlaRel.LineDiaClass.MouseClick(BarDia_MouseClickEvent);
      LineDia.MouseMoveEvent += new NorlaRel.LineDiaClass.MouseMove(BarDia_MouseMoveEvent);
    }

    /// <summary>
    /// Overload for LineDia1His, chosen for the converted LineDiaPELRAVEL charts and for
    /// LineDia1His elements.
    /// </summary>
    private void SetLineDiaEvents(NorlaRel.LineDia1His LineDia)
    {
      LineDia.MouseClickEvent += new NorlaRel.LineDia1His.MouseClick(BarDia_MouseClickEvent);
      LineDia.MouseMoveEvent += new NorlaRel.LineDia1His.MouseMove(BarDia_MouseMoveEvent);
    }

    /// <summary>
    /// Overload for LineDia2His, chosen for the converted Linedia and LineDiaC1 charts and for
    /// LineDia2His elements.
    /// </summary>
    private void SetLineDiaEvents(NorlaRel.LineDia2His LineDia)
    {
      LineDia.MouseClickEvent += new NorlaRel.LineDia2His.MouseClick(BarDia_MouseClickEvent);
      LineDia.MouseMoveEvent += new NorlaRel.LineDia2His.MouseMove(BarDia_MouseMoveEvent);
    }

    /// <summary>
    /// Overload for TableDiaClass, picked at compile time from the argument's static type, like
    /// TableDia1Class and TableDiaHisClass below.
    /// </summary>
    private void SetTableDiaEvents(NorlaRel.TableDiaClass TableDia)
    {
      TableDia.MouseClickEvent += new NorlaRel.TableDiaClass.MouseClick(BarDia_MouseClickEvent);
      TableDia.MouseMoveEvent += new NorlaRel.TableDiaClass.MouseMove(BarDia_MouseMoveEvent);
    }

    private void SetTableDiaEvents(NorlaRel.TableDia1Class TableDia)
    {
      TableDia.MouseClickEvent += new NorlaRel.TableDia1Class.MouseClick(BarDia_MouseClickEvent);
      TableDia.MouseMoveEvent += new NorlaRel.TableDia1Class.MouseMove(BarDia_MouseMoveEvent);
    }

    private void SetTableDiaEvents(NorlaRel.TableDiaHisClass TableDia)
    {
      TableDia.MouseClickEvent += new NorlaRel.TableDiaHisClass.MouseClick(BarDia_MouseClickEvent);
      TableDia.MouseMoveEvent += new NorlaRel.TableDiaHisClass.MouseMove(BarDia_MouseMoveEvent);
    }

    /// <summary>
    /// Used both for Button figures and for TextInput figures, which ReadXML passes as a
    /// ButtonClass.
    /// </summary>
    private void SetButtonEvents(NorlaRel.ButtonClass btn)
    {
      btn.MouseClickEvent += new NorlaRel.ButtonClass.MouseClick(BarDia_MouseClickEvent);
      btn.MouseMoveEvent += new NorlaRel.ButtonClass.MouseMove(BarDia_MouseMoveEvent);
    }
  }
}
