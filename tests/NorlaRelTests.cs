/*
 * Checks the process-picture element classes: each is saved to XML and loaded back into a blank
 * instance, and each is painted into an in-memory bitmap whose inked pixels must fall where the
 * element sits. Canvas paints into a white 400×300 bitmap, Inked bounds the pixels a color test
 * accepts, and Control renders a hosted chart control together with its child controls. The
 * designer and click tests call anchor and hit-test methods directly, with explicit scroll
 * offsets. The history test writes Access day files through DatabaseAccess and answers
 * item-property queries with a proxy OPC server. It then polls each element's HisReadIsDone flag
 * before checking the curve or grid.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using System.Xml;
using NorlaRel;
using Xunit;

namespace Tests
{
    // NorlaRel's process-picture elements: XML save/load, painting, design-time handles, actions, history.
    public class NorlaRelTests
    {
        /// <summary>
        /// Shared top-left corner of the test elements; the expected pixel ranges and locations
        /// below are worked out from (30, 40).
        /// </summary>
        static readonly PointF TL = new PointF(30, 40);

        static string Save(IUMLtoXML e)
        {
            var sw = new StringWriter();
            var x = new XmlTextWriter(sw);
            e.SaveTo(x, "Picture");
            // Flush pushes anything the XML writer still holds into the StringWriter before its
            // text is taken.
            x.Flush();
            return sw.ToString();
        }

        // reads the way the viewer does: whitespace dropped, reader on the element's start tag
        static T Load<T>(string xml, T e) where T : IUMLtoXML
        {
            var r = new XmlTextReader(new StringReader(xml)) { WhitespaceHandling = WhitespaceHandling.None };
            // Skips the XML declaration and any other non-element nodes, so ReadFrom starts on the
            // start tag.
            while (r.Read() && r.NodeType != XmlNodeType.Element) { }
            e.ReadFrom(r, "Picture");
            return e;
        }

        /// <summary>
        /// Each entry holds an element set to non-default values, a blank instance of the same
        /// class to load into, and the XML element name it must save under.
        /// </summary>
        static Tuple<IUMLtoXML, IUMLtoXML, string>[] Elements()
        {
            var ip = new Itemparam { Itemname = "Plant.Tank1.Level", PID = 7 };
            var ap = new Actionparam { ElemFunction = ElementFunction.Button, BtnFunction = ButtonFunction.Processgraphic, ProcessGraphic = "Boiler.xml" };
            // Tuple.Create is bound to the interface type, so all entries share one tuple type
            // even though their element classes differ.
            Func<IUMLtoXML, IUMLtoXML, string, Tuple<IUMLtoXML, IUMLtoXML, string>> t = Tuple.Create;
            return new[]
            {
                t(new Line(TL, 120) { Arrows = ArrowEnds.Both, Color = Color.Red }, new Line(), "Line"),
                t(new Circle(TL, 120, 60) { Filled = true, Text = "Pump", ItemParam = ip, Action = ap }, new Circle(), "Circle"),
                t(new Square(TL, 120, 60) { Filled = true, Text = "Tank", ItemParam = ip }, new Square(), "Square"),
                t(new Triangle(TL, 120, 60) { Text = "Valve", Color = Color.Green }, new Triangle(), "Triangle"),
                t(new Textout(TL, 120, 30) { ItemParam = ip, Action = ap }, new Textout(), "Textout"),
                t(new TextInput(TL, 120, 30) { Text = "12.5", ForeColor = Color.Blue }, new TextInput(), "TextInput"),
                t(new TextLabel(TL, 120, 30) { Text = "Boiler house" }, new TextLabel(), "TextLabel"),
                t(new ButtonClass(TL, 120, 30) { TextOn = "On", TextOff = "Off", ValueOn = 1, ItemParam = ip, Action = ap }, new ButtonClass(), "Button"),
                t(new BarDiaClass(TL, 80, 200) { HighEU = 250, HiMarker = 200, Header = "Level", ItemParam = ip }, new BarDiaClass(), "Bardia"),
                t(new LineDia(TL, 300, 200) { Header = "Trend", DisplayTime = 600 }, new LineDia(), "LineDiaPELRAVEL"),
                t(new LineDiaClass(TL, 300, 200) { Header = "Trend", Footer = "min" }, new LineDiaClass(), "LineDiaC1"),
                t(new LineDia1His(TL, 300, 200) { Header = "History", UseReduction = true, ReductionTime = TordeVel.REDUCTIONTIME.Day }, new LineDia1His(), "LineDia1His"),
                t(new LineDia2His(TL, 300, 200) { Header = "History", Footer = "h" }, new LineDia2His(), "LineDia2His"),
                t(new TableDiaClass(TL, 300, 120) { ForeColor = Color.Navy }, new TableDiaClass(), "TableDia"),
                t(new TableDia1Class(TL, 300, 120) { ForeColor = Color.Navy }, new TableDia1Class(), "TableDia1"),
                t(new TableDiaHisClass(TL, 300, 120) { MinRows = 3, MaxRows = 50, ReductionTime = TordeVel.REDUCTIONTIME.Week }, new TableDiaHisClass(), "TableDiaHis"),
                t(new TableDiaAlrClass(TL, 300, 120) { ValueHeader = "Wert", ShowUser = true, MaxRows = 40 }, new TableDiaAlrClass(), "TableDiaAlr"),
            };
        }

        [Fact]
        public void EveryElementReadsBackWhatItSaved()
        {
            foreach (var c in Elements())
            {
                string xml = Save(c.Item1);
                // The trailing space makes the name match exactly, so "<Line" cannot pass for
                // "<LineDiaPELRAVEL".
                Assert.StartsWith("<" + c.Item3 + " ", xml);
                IUMLtoXML back = Load(xml, c.Item2);
                // Comparing the re-saved text catches any attribute that the reader drops or
                // changes.
                Assert.Equal(xml, Save(back));
                // Location is read by reflection from the runtime type and compared as boxed
                // values; the element name serves as the failure message.
                var loc = back.GetType().GetProperty("Location");
                Assert.True(loc.GetValue(back).Equals(loc.GetValue(c.Item1)), c.Item3);
            }
            // a button keeps its saved border style
            Assert.Equal(FlatStyle.Popup, Load(Save(new ButtonClass(TL, 120, 30) { Border = FlatStyle.Popup }), new ButtonClass()).Border);
        }
            static readonly Rectangle Clip = new Rectangle(0, 0, 400, 300);

        /// <summary>
        /// Same size as Clip, cleared to white so that only the element's own strokes count as ink.
        /// </summary>
        static Bitmap Canvas(Action<Graphics> paint)
        {
            var bmp = new Bitmap(400, 300);
            using (var g = Graphics.FromImage(bmp)) { g.Clear(Color.White); paint(g); }
            return bmp;
        }

        /// <summary>
        /// Scans every pixel with GetPixel and grows the bounds around each one that the predicate
        /// accepts.
        /// </summary>
        static Rectangle Inked(Bitmap b, Func<Color, bool> ink)
        {
            int x0 = int.MaxValue, y0 = int.MaxValue, x1 = -1, y1 = -1;
            for (int y = 0; y < b.Height; y++)
                for (int x = 0; x < b.Width; x++)
                    if (ink(b.GetPixel(x, y))) { x0 = Math.Min(x0, x); y0 = Math.Min(y0, y); x1 = Math.Max(x1, x); y1 = Math.Max(y1, y); }
            // x1 stays -1 when nothing matched, giving Rectangle.Empty; otherwise Right and Bottom
            // lie one past the last inked pixel, so one pixel at (5, 7) yields a 1×1 box at (5,
            // 7).
            return x1 < 0 ? Rectangle.Empty : Rectangle.FromLTRB(x0, y0, x1 + 1, y1 + 1);
        }

        /// <summary>
        /// Accepts black text and anti-aliased edges that are darker than mid-gray in every
        /// channel.
        /// </summary>
        static bool Dark(Color c) { return c.R < 128 && c.G < 128 && c.B < 128; }
        /// <summary>
        /// Accepts pure red (255, 0, 0) and its lighter anti-aliased shades, and rejects white and
        /// gray.
        /// </summary>
        static bool Reddish(Color c) { return c.R > 180 && c.G < 90 && c.B < 90; }

        /// <summary>
        /// Recursive: each child is rendered by this same method and drawn at its Location, so
        /// nested children are included.
        /// </summary>
        static Bitmap Control(Control c)
        {
            var bmp = new Bitmap(c.Width, c.Height);
            c.DrawToBitmap(bmp, new Rectangle(0, 0, c.Width, c.Height));
            // a chart hosts its graph as a child control, which Mono's DrawToBitmap leaves out
            using (var g = Graphics.FromImage(bmp))
                foreach (Control child in c.Controls)
                    if (child.Width > 0 && child.Height > 0) g.DrawImage(Control(child), child.Location);
            return bmp;
        }

        [Fact]
        public void ShapesAndTextPaintAtTheirPlace()
        {
            // Fill and border are both red, so the whole 120×60 area counts as ink.
            var sq = new Square(TL, 120, 60) { Filled = true, Color = Color.Red, BrdColor = Color.Red };
            // The box should run from (30, 40) to (150, 100); the ranges leave a pixel or two for
            // border width and anti-aliasing, and Size.Empty means no scroll.
            var r = Inked(Canvas(g => sq.Paint(g, Clip, Size.Empty, 4000, 4000, PaintMode.Standard)), Reddish);
            Assert.InRange(r.Left, 28, 32); Assert.InRange(r.Top, 38, 42); Assert.InRange(r.Right, 148, 153); Assert.InRange(r.Bottom, 98, 103);
            // scrolled by (10, 20) the shape moves with the view
            r = Inked(Canvas(g => sq.Paint(g, Clip, new Size(10, 20), 4000, 4000, PaintMode.Standard)), Reddish);
            // The offset is added to the position: left 30 becomes 40 and top 40 becomes 60.
            Assert.InRange(r.Left, 38, 42); Assert.InRange(r.Top, 58, 62);

            var lbl = new TextLabel(new PointF(200, 150), 150, 30) { Text = "Boiler" };
            r = Inked(Canvas(g => lbl.Paint(g, Clip, Size.Empty, 4000, 4000, PaintMode.Standard)), Dark);
            Assert.False(r.IsEmpty);
            // The text must stay inside the label's box (200, 150)–(350, 180), widened by two
            // pixels on each side.
            Assert.True(new Rectangle(198, 148, 154, 34).Contains(r), r.ToString());
        }

        [Fact]
        public void BarTrendAndTablePaintTheirData()
        {
            Func<double, int> barHeight = v =>
            {
                // A new bar on each call keeps the two readings apart; with AutoScale off the
                // range stays fixed at 0..100.
                var bar = new BarDiaClass(TL, 80, 200) { LowEU = 0, HighEU = 100, AutoScale = false, BarColor = Color.Red };
                bar.Value = v;
                Canvas(g => bar.Paint(g, Clip, Size.Empty, 4000, 4000, PaintMode.Standard));
                // Painting places the hosted chart control at the element's top-left corner.
                Assert.Equal(new Point(30, 40), bar.BarChart.Location);
                // The red height is measured on the chart control rendered by itself, not on the
                // canvas.
                return Inked(Control(bar.BarChart), Reddish).Height;
            };
            int h25 = barHeight(25), h75 = barHeight(75);
            // The height must grow in proportion to the value: 75 is three times 25, and the
            // 2.5–3.5 window allows for rounding and border pixels.
            Assert.True(h25 > 0 && h75 > 2.5 * h25 && h75 < 3.5 * h25, h25 + " / " + h75);

            var trend = new LineDia(TL, 300, 200) { ItemParam1 = new[] { new LineItemparam { Itemname = "Tank1.Level" } } }.Clone();
            var pane = trend.LineChart.GraphPane;
            var curve = (ZedGraph.LineItem)pane.CurveList[0];
            // Eleven points are spread evenly across the current X scale, with Y rising 10, 18, …
            // 90, so the curve spans the plot.
            double t0 = pane.XAxis.Scale.Min, step = (pane.XAxis.Scale.Max - t0) / 10;
            for (int i = 0; i <= 10; i++) curve.AddPoint(t0 + i * step, 10 + 8 * i);
            // The count is 12 rather than 11 because the curve already held one point before these
            // were added.
            Assert.Equal(12, curve.NPts);
            // The paint goes to a throwaway 1×1 bitmap; only its effect on the chart control
            // matters before AxisChange rescales the axes.
            trend.Paint(Graphics.FromImage(new Bitmap(1, 1)), Clip, Size.Empty, 4000, 4000, PaintMode.Standard);
            trend.LineChart.AxisChange();
            // a copy draws its curves in the default green (the copy keeps no LineColor)
            var r = Inked(Control(trend.LineChart), c => c.G > 100 && c.R < 60 && c.B < 60);
            // The green curve must cover most of the plot's width and height, which shows the
            // points reached the rendered control.
            Assert.True(r.Width > 150 && r.Height > 80, r.ToString());

            var table = new TableDiaClass(TL, 300, 120) { Items = new[] { new ITEMANDPID { ItemName = "Tank1.Level", Pid = 1 }, new ITEMANDPID { ItemName = "Tank2.Level", Pid = 2 } } }.Clone();
            // Two items give three rows: one row before the items, which sit at rows 1 and 2 with
            // their names in UserData.
            Assert.Equal(3, table.TableChart.Rows.Count);
            Assert.Equal("Tank2.Level", table.TableChart.Rows[2].UserData);
            // Any dark pixel shows that the grid rendered its lines or text.
            Assert.False(Inked(Control(table.TableChart), Dark).IsEmpty);
        }

        [Fact]
        public void DesignerHitsMovesAndResizesThroughAnchors()
        {
            var sq = new Square(TL, 120, 60);
            // The square spans (30, 40)–(150, 100); (151, 99) lies one pixel past the right edge
            // and still hits the bottom-right handle.
            Assert.Equal(SquareAnchors.BottomRight, sq.AnchorClicked(new PointF(151, 99), Size.Empty));
            Assert.Equal(SquareAnchors.Inside, sq.AnchorClicked(new PointF(80, 70), Size.Empty));
            Assert.Equal(SquareAnchors.None, sq.AnchorClicked(new PointF(300, 200), Size.Empty));
            // A drag by (20, 20) moves Location from (30, 40) to (50, 60).
            sq.ChangePosition(new PointF(80, 70), new PointF(100, 90), Size.Empty);
            Assert.Equal(new Point(50, 60), sq.Location);
            var rc = Rectangle.Empty;
            // The square now spans (50, 60)–(170, 120); dragging the bottom-right handle by (30,
            // 20) makes it 150×80.
            sq.ChangeSize(new PointF(170, 120), new PointF(200, 140), Size.Empty, SquareAnchors.BottomRight, ref rc);
            Assert.Equal(150, sq.Width); Assert.Equal(80, sq.Height);
            // The handle follows the corner to its new place at (200, 140).
            Assert.Equal(SquareAnchors.BottomRight, sq.AnchorClicked(new PointF(200, 140), Size.Empty));

            // A horizontal line of length 100, from (30, 40) to (130, 40).
            var line = new Line(TL, 100);
            Assert.Equal(LineAnchors.End, line.ClickedWhich(new PointF(130, 40), Size.Empty));
            // Moving End to (130, 100) puts the middle anchor halfway from (30, 40), at (80, 70).
            line.ChangeSize(new PointF(130, 100), LineAnchors.End, ref rc);
            Assert.Equal(new PointF(80, 70), line.Mid.Center);
        }

        [Fact]
        public void ClickOnAnElementWithAnActionReturnsIt()
        {
            var ap = new Actionparam { ElemFunction = ElementFunction.Button, BtnFunction = ButtonFunction.Processgraphic, ProcessGraphic = "Boiler.xml" };
            var circle = new Circle(TL, 120, 60) { Action = ap };
            // (90, 70) is the center of the circle's 120×60 box.
            Assert.Equal(ElementFunction.Button, circle.CheckMouseCoordForAction(new PointF(90, 70), Size.Empty));
            Assert.Equal(ElementFunction.None, circle.CheckMouseCoordForAction(new PointF(300, 250), Size.Empty));
            Assert.Equal("Boiler.xml", circle.Action.ProcessGraphic);
            var txt = new Textout(TL, 100, 20) { Action = new Actionparam { ElemFunction = ElementFunction.WriteValue } };
            // (35, 45) lies 5 px inside the text's top-left corner.
            Assert.Equal(ElementFunction.WriteValue, txt.CheckMouseCoordForAction(new PointF(35, 45), new Size(0, 0)));
            // the scroll offset moves the element with the view
            Assert.Equal(ElementFunction.None, txt.CheckMouseCoordForAction(new PointF(35, 45), new Size(0, 100)));
            // a line is hit along its length whichever end is higher, and not beyond its ends
            var up = new Line(new PointF(50, 150), 0) { End = new Anchor(new PointF(50, 50)), Action = ap };
            // (50, 100) is the middle of the vertical line, whose start lies below its end.
            Assert.Equal(ElementFunction.Button, up.CheckMouseCoordForAction(new PointF(50, 100), Size.Empty));
            var flat = new Line(TL, 100) { Action = ap };
            Assert.Equal(ElementFunction.Button, flat.CheckMouseCoordForAction(new PointF(80, 40), Size.Empty));
            // (200, 40) is on the line's axis but beyond its end at x = 130.
            Assert.Equal(ElementFunction.None, flat.CheckMouseCoordForAction(new PointF(200, 40), Size.Empty));
        }
    

        // An OPC server that answers GetProperties only: history group "Grp" and EU range 0..100 for every item.
        class PropServer : RealProxy
        {
            /// <summary>
            /// Proxies the Opc.Da.IServer interface, so each call made through the transparent
            /// proxy reaches Invoke as a method-call message.
            /// </summary>
            public PropServer() : base(typeof(Opc.Da.IServer)) { }
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                // Any call other than GetProperties hands a NotSupportedException back to the
                // caller.
                if (call.MethodName != "GetProperties") return new ReturnMessage(new NotSupportedException(), call);
                // Args[0] holds the item identifiers and Args[1] the requested property IDs.
                var props = (Opc.Da.PropertyID[])call.Args[1];
                var res = ((Opc.ItemIdentifier[])call.Args[0]).Select(id =>
                {
                    var c = new Opc.Da.ItemPropertyCollection(id);
                    // One property per requested ID, in request order: Tank2 reports group "Grp2",
                    // Tank3 an empty group, and every other item "Grp"; LOWEU is 0.0, HIGHEU is
                    // 100.0, and any other property is null.
                    foreach (var p in props)
                        c.Add(new Opc.Da.ItemProperty { ID = p, Value = p == Opc.Da.Property.HISGROUP ? (id.ItemName == "Tank2.Level" ? "Grp2" : id.ItemName == "Tank3.Level" ? "" : "Grp") : p == Opc.Da.Property.LOWEU ? 0.0 : p == Opc.Da.Property.HIGHEU ? (object)100.0 : null });
                    return c;
                }).ToArray();
                // The return value is one property collection per item, with no out arguments.
                return new ReturnMessage(res, null, 0, call.LogicalCallContext, call);
            }
        }
        /// <summary>
        /// Assigning the proxy to m_server routes Opc.Da.Server's calls into PropServer.
        /// </summary>
        class Server : Opc.Da.Server { public Server() { m_server = (Opc.Da.IServer)new PropServer().GetTransparentProxy(); } }

        // the server's folder, where the day files' templates are, as the server hands it over ('\' paths: run with MONO_IOMAP=all)
        static readonly string Bin = Path.GetDirectoryName(new Uri(typeof(TordeVel.DatabaseAccess).Assembly.CodeBase).LocalPath).Replace('/', '\\');

        /// <summary>
        /// Polls for up to 20 seconds and pumps window messages and timer ticks with DoEvents
        /// between checks, then fails with a message if the flag is still false.
        /// </summary>
        static void Until(Func<bool> done)
        {
            var end = DateTime.Now.AddSeconds(20);
            while (!done() && DateTime.Now < end) { Application.DoEvents(); System.Threading.Thread.Sleep(5); }
            Assert.True(done(), "history read did not finish");
        }

        static string[] Cells(C1.Win.C1FlexGrid.C1FlexGrid g)
        {
            // Every cell's displayed text, row by row, header rows included.
            return Enumerable.Range(0, g.Rows.Count).SelectMany(r => Enumerable.Range(0, g.Cols.Count).Select(c => g.GetDataDisplay(r, c))).ToArray();
        }

        [Fact]
        public void HistoryTrendAndTablesFillFromDayFiles()
        {
            // A fixed day, so the ddMMyyyy file names are predictable.
            var t0 = new DateTime(2024, 2, 1, 10, 0, 0);
            var pids = new Hashtable { { 3u, "Tank1.Level" } };
            // A fresh folder for each run keeps earlier day files out of the read.
            string dir = Path.Combine(Path.GetTempPath(), "norlarel_" + Guid.NewGuid().ToString("N").Substring(0, 8));
            var cfg = new TordeVel.MSICONFIGSTRUCT();
            cfg.CnfData.szBaseDir = dir;
            cfg.CnfConfig.DbFormat = TordeVel.Database.ACCESSAPPEND;   // history is read back from Access files only (XML is DatabaseAccess's export format)
            // the server's history recording: one Access file per group and day, one row per store interval
            // (one item: with more, DatabaseAccess.WriteHisValues leaves out IntRef and shifts the later items' columns)
            TordeVel.DBFILE his = TordeVel.HISUTIL.GetHisPath(Application.ExecutablePath, cfg.CnfData);
            // The group's subfolder and the day's file name; BaseDir points at the server folder
            // that holds the templates.
            his.Path += "\\Grp"; his.FileName = "Grp_" + t0.ToString("ddMMyyyy"); his.BaseDir = Bin;
            var w = new TordeVel.DatabaseAccess(his, null, false, cfg.CnfConfig.DbFormat, 1, 1, 0, "en", cfg.CnfConfig);
            Assert.True(w.OpenForHisWriting());
            // Three rows one second apart, with values 20, 30, 40 and quality 192.
            for (int i = 0; i < 3; i++)
                w.WriteHisValues(t0.AddSeconds(i), new[] { new TordeVel.HISCHANNEL { pid = 3, dVal = 20 + 10 * i, quality = 192 } }, 1);
            Assert.True(w.CloseForHisWriting());
            // an alarm day file (Access, as the server logs alarms), one alarm row
            TordeVel.DBFILE alr = TordeVel.HISUTIL.GetAlrPath(Application.ExecutablePath, cfg.CnfData);
            alr.FileName = "Alarm_" + t0.ToString("ddMMyyyy"); alr.BaseDir = Bin;
            var a = new TordeVel.DatabaseAccess(alr, "", false, 1, -1, 5, 0, "en", cfg.CnfConfig);
            System.Data.DataTable at = null;
            Assert.True(a.GetDataTableForWriting(ref at, "SELECT * FROM Alarms", "Alarms"));
            // The rows fall at t0 + 1..3 s for PIDs 3, 4 and 5, all inside the read window used
            // below.
            at.Rows.Add(1, t0.AddSeconds(1), 0, "Tank1.Level", 3, 30.0, 0x52, "Level high", "");
            at.Rows.Add(2, t0.AddSeconds(2), 0, "Tank2.Level", 4, 5.0, 0x52, "Level low", "");
            at.Rows.Add(3, t0.AddSeconds(3), 0, "Tank3.Level", 5, 9.0, 0x52, "Level low low", "");
            // Update writes the added rows to the file before CloseDB.
            a.Update("Alarms");
            a.CloseDB();

            // One curve and no second-axis items.
            var trend = new LineDia1His(TL, 300, 200) { ItemParam1 = new[] { new HisLineItemparam { Itemname = "Tank1.Level", PID = 3 } }, ItemParam2 = new HisLineItemparam[0] }.Clone();
            // The two-hour window starting at t0 covers all three day-file rows.
            Assert.True(trend.InitHistoryOutput(t0, t0.AddHours(2), new Server(), new TordeVel.PELRAVELResources("en"), "en", cfg, pids));
            Until(() => trend.HisReadIsDone);
            var pts = trend.LineChart.GraphPane.CurveList[0].Points;
            // after the curve's placeholder point, the day file's values at their times
            Assert.Equal(new[] { 20.0, 30.0, 40.0 }, Enumerable.Range(1, pts.Count - 1).Select(i => pts[i].Y));
            // pts[3] is the third day-file row, at t0 + 2 s, compared as an OLE date to six
            // decimal places.
            Assert.Equal(t0.AddSeconds(2).ToOADate(), pts[3].X, 6);

            var table = new TableDiaHisClass(TL, 300, 120) { Cols = new[] { new HISTABLECOLS { Item = new HISITEMANDPID { ItemName = "Tank1.Level", Pid = 3 } } } }.Clone();
            Assert.True(table.InitHistoryOutput(t0, t0.AddHours(2), new Server(), new TordeVel.MSIResources("en"), "en", cfg, pids));
            Until(() => table.HisReadIsDone);
            // Values are shown with one decimal, and the ".0" filter picks them out of the other
            // cells.
            Assert.Equal(new[] { "20.0", "30.0", "40.0" }, Cells(table.TableChart).Where(c => c.EndsWith(".0")));
            // a grid capped below the day's rows ends the read with the rows that fit
            var capped = new TableDiaHisClass(TL, 300, 120) { MaxRows = 2, Cols = table.Cols }.Clone();
            Assert.True(capped.InitHistoryOutput(t0, t0.AddHours(2), new Server(), new TordeVel.MSIResources("en"), "en", cfg, pids));
            Until(() => capped.HisReadIsDone);
            // Only the first two rows, 20 and 30, fit under MaxRows = 2.
            Assert.Equal(new[] { "20.0", "30.0" }, Cells(capped.TableChart).Where(c => c.EndsWith(".0")));

            // items of two history groups and one of none: each alarm row once
            pids[4u] = "Tank2.Level"; pids[5u] = "Tank3.Level";
            // One column for each of PIDs 3, 4 and 5, named from the map just extended.
            var alarms = new TableDiaAlrClass(TL, 300, 120) { Cols = new[] { 3, 4, 5 }.Select(p => new ALRTABLECOLS { Item = new ITEMANDPID { ItemName = (string)pids[(uint)p], Pid = p } }).ToArray(), ShowAlrText = true }.Clone();
            Assert.True(alarms.InitHistoryOutput(t0, t0.AddHours(2), new Server(), new TordeVel.MSIResources("en"), "en", cfg, pids));
            Until(() => alarms.HisReadIsDone);
            // Sorting removes any dependence on row order, while the exact array still requires
            // each alarm text once, although the items sit in two groups and one in none.
            Assert.Equal(new[] { "Level high", "Level low", "Level low low" }, Cells(alarms.TableChart).Where(c => c.StartsWith("Level")).OrderBy(c => c));
        }
    }
}
