/*
 * Keeps a process diagram form in step with an OPC Data Access subscription, and draws and
 * rescales the figures of the diagram. On each tick, CheckTimer_Tick checks the server and then
 * does one of three things: it runs a full read, it reads only the items whose last update is
 * older than twice the keep-alive, or it rebuilds the subscription through ReCreateSubscription.
 * Read results go into ValueQueue under thisLock1, and DisplayTimer_Tick drains that queue under
 * the same lock and hands each value to CheckValuesForDisplaying outside it. pictureBox1_Paint
 * draws the figures list and sizes the scroll area from its extent. ChangeFigures rescales the
 * figures from their current values, ChangeFigures2 rescales them from their copies in figuresOrg,
 * and both build scaled fonts through MakeNewFont.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using Opc;
using Opc.Da;

using TordeVel;
using NorlaRel;

namespace GALMEVIA
{
    internal partial class ProcessDiagramForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Polls items that have gone quiet. Every key in m_LastValueUpdateTime whose stored time
        /// is at least twice the subscription's keep-alive old is read synchronously from the
        /// subscription. Each result with a ClientHandle is then queued in ValueQueue for
        /// DisplayTimer_Tick. It does nothing when there is no subscription, and any exception is
        /// logged rather than thrown, so the timer tick that calls it carries on.
        /// </summary>
        private void DoReadSomeItems()
        {
            try
            {
                ItemValueResult[] readValues = null;
                DateTime lastUpdate;
                long timeOut = 0;
                ArrayList readItemList = new ArrayList();

                // m_Subscription is null after FormClosing cancels it or while no subscription has
                // been built yet; returning here keeps the State access below from throwing.
                if (m_Subscription == null) return;

                // timeOut is compared with a span in milliseconds below, so KeepAlive is taken as
                // milliseconds. Example: a KeepAlive of 5000 makes timeOut 10000, so an item last
                // updated 12 s ago is read and one updated 8 s ago is not. A KeepAlive of 0 gives
                // a timeOut of 0, and every item qualifies.
                timeOut = 2 * (Int32)this.m_Subscription.State.KeepAlive;

                // check all items, in LastValueUpdateTime for update time
                foreach (string itemKey in m_LastValueUpdateTime.Keys)
                {
                    // Each stored value is cast to DateTime. Any other type throws, and the outer
                    // catch logs it and ends the whole poll.
                    lastUpdate = (DateTime)m_LastValueUpdateTime[itemKey];

                    // check lastupdate time with current subscription-keepalive
                    if (HighResClock.CalcUtcTimeSpan(lastUpdate).TotalMilliseconds
                        >= timeOut)
                        readItemList.Add(itemKey);
                }

                // When no item has expired, no Read call is made at all.
                if (readItemList.Count > 0)
                {
                    // do read for all selected expired items
                    Item[] items = new Item[readItemList.Count];
                    // i counts the matched items; the array is sized for every expired key.
                    Int32 i = 0;
                    foreach (string strItem in readItemList)
                    {
                        // This is a linear search for each key, so the cost grows with the number
                        // of expired keys times the number of subscription items. The first item
                        // whose Key matches is taken and the inner loop breaks, so only one slot
                        // is filled per expired key.
                        foreach (Item item in this.m_Subscription.Items)
                        {
                            if (item.Key == strItem)
                            {
                                items[i] = item;
                                i++;
                                break;
                            }
                        }
                    }
                    // A synchronous read of the selected items. Its results take the same path to
                    // DisplayTimer_Tick as any other value placed in ValueQueue.
                    readValues = this.m_Subscription.Read(items);
                    // thisLock1 guards ValueQueue. DisplayTimer_Tick takes the same lock to drain
                    // it, so enqueuing here and draining there never interleave.
                    lock (this.thisLock1)
                    {
                        foreach (var itemValue in readValues)
                        {
                            // Results with a null ClientHandle are skipped and never reach the
                            // display queue.
                            if (itemValue.ClientHandle != null)
                            {
                                ValueQueue.Enqueue(itemValue);
                            }
                        }
                    }//lock
                }//if
            }
            catch (Exception exc)
            {
                DebugInfo.AddMessageToLogFile(1, "(NI-PD20) Exception: " + exc.Message);
            } // catch
        }

        #region Timer Events for Query-Timer and Redraw-Timer        
        /// <summary>
        /// Drives the connection cycle. While the server is marked available and CheckForServer
        /// still finds it, a pending m_bDoRead request runs a single full DoRead; otherwise
        /// DoReadSomeItems polls the stale items. If either check fails, both flags are cleared and
        /// ReCreateSubscription is tried. Because it sets m_bServerAvailable only on success, later
        /// ticks keep retrying until a subscription is built.
        /// </summary>
        private void CheckTimer_Tick(object sender, System.EventArgs e)
        {
            // if one check fails, connection is somewhat failed
            //     try to reconnect
            CheckTimer.Enabled = false;
            // The timer is stopped while the tick runs, so the next interval counts from when this
            // work ends. && short-circuits, so CheckForServer runs only while m_bServerAvailable
            // is true.
            if( (m_bServerAvailable == true) &&
                (CheckForServer() == true) )
            {    
                if (m_bDoRead == true)
                {
                    // The flag is cleared before DoRead, so the full read runs once per request
                    // and the following ticks fall back to DoReadSomeItems.
                    m_bDoRead = false;
                    DoRead();
                }
                else
                {
                    // Runs on every tick without a pending full read. An item stays on the poll
                    // list, tick after tick, until its time in m_LastValueUpdateTime is refreshed.
                    DoReadSomeItems();
                }

            } // if check
            else
            {    // reconnect
                // m_bDoRead is dropped as well, so a pending full read is not carried over to the
                // rebuilt subscription.
                m_bDoRead = false;
                m_bServerAvailable = false;
                // Tried at once on the failing tick. If CheckForServer still fails inside it,
                // nothing is created and the next tick goes down this branch again.
                ReCreateSubscription();
            } // else

            // DoReadSomeItems and ReCreateSubscription catch and log their own exceptions, so on
            // those paths the tick always reaches this line and restarts the timer.
            CheckTimer.Enabled = true;
        } // CheckTimer_Tick

        /// <summary>
        /// Returns true only when the MDI parent is exactly a GalmeViaMainForm and its m_Server is
        /// not null. A null parent throws inside the try and gives false.
        /// </summary>
        private bool CheckForServer()
        {
            try
            {
                if(this.MdiParent.GetType() == typeof(GalmeViaMainForm))
                {
                    GalmeViaMainForm mf = (GalmeViaMainForm)(this.MdiParent);
                    if (mf.m_Server != null)
                    {
                        return (true);
                    }
                    else
                    { 
                        return (false);
                    }
                }                
            }
            catch
            {
            } // catch

            return (false);
        } // CheckForServer
        
        /// <summary>
        /// Builds a fresh subscription on the main form's server for selectedItems at UpdateRate,
        /// adds the items, attaches OnDataChanged and stores it in m_Subscription. It does nothing
        /// while CheckForServer fails. Any exception is logged and leaves m_bServerAvailable as it
        /// was, so CheckTimer_Tick retries on a later tick.
        /// </summary>
        private void ReCreateSubscription()
        {            
            try
            {
                if (CheckForServer() == true)
                {                    
                    // The cast holds because CheckForServer has just confirmed that MdiParent is
                    // exactly a GalmeViaMainForm.
                    GalmeViaMainForm mf = (GalmeViaMainForm)(this.MdiParent);
                    Subscription sub = OPCUTILS.CreateSubscription(mf.m_Server,
                                                        UpdateRate, this.selectedItems,
                                                        false, null);

                    if (sub != null)                    
                    {                        
                        // Items are added and DataChanged is hooked before the subscription is
                        // stored in m_Subscription, so DoReadSomeItems sees the new subscription
                        // only once it has its items.
                        OPCUTILS.AddItemsToSubscription(sub, this.selectedItems);
                        // The handler is attached to the new instance. FormClosing later removes
                        // it with a fresh delegate, and that removal matches because delegates
                        // compare equal by target and method.
                        sub.DataChanged += new DataChangedEventHandler(this.OnDataChanged);

                        // finally everything is fine
                        this.m_Subscription = sub;
                        // The flag is set only with the subscription. If creating it fails, the
                        // flag stays false and the following ticks try to reconnect again.
                        m_bServerAvailable = true;
                    }
                }
            }
            catch (Exception exc)
            {
                DebugInfo.AddMessageToLogFile(1, "(NI-LD29) Exception: " + exc.Message);
            }
        } // ReCreateSubscription
        #endregion

        /// <summary>
        /// Tears down the subscription when this form is closed on its own. The DataChanged handler
        /// is removed and the server cancels the subscription, after which m_Subscription is null
        /// and DoReadSomeItems returns at once. When the MDI parent itself is closing, the close is
        /// allowed and the subscription is left as it is.
        /// </summary>
        private void ProcessDiagramForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                if (e.CloseReason == CloseReason.MdiFormClosing)
                {
                    // Cancel is forced to false so that this handler does not hold up the parent's
                    // shutdown.
                    e.Cancel = false;
                    return;
                }
                // With no subscription, for example when ReCreateSubscription never succeeded, the
                // close goes ahead with nothing to cancel.
                if (this.m_Subscription != null)
                {
                    // Without a Server there is nothing to call CancelSubscription on, and the
                    // field keeps its value.
                    if (this.m_Subscription.Server != null)
                    {
                        // The handler is detached before the cancel, so the form is unhooked from
                        // the subscription it is about to drop.
                        m_Subscription.DataChanged -= new DataChangedEventHandler(this.OnDataChanged);
                        m_Subscription.Server.CancelSubscription(this.m_Subscription);
                        this.m_Subscription = null;
                    }                    
                }
            }
            catch (Exception exc)
            {
                DebugInfo.AddMessageToLogFile(1, "PG: FormClosing: " + exc.Message);
            } // catch
        }

        /// <summary>
        /// Moves queued values to the display. The whole queue is copied out under thisLock1, and
        /// each value then goes to CheckValuesForDisplaying with the lock released, so
        /// DoReadSomeItems can keep enqueuing while the UI work runs. The timer is off during the
        /// tick and is switched back on at each exit.
        /// </summary>
        private void DisplayTimer_Tick(object sender, System.EventArgs e)
        {
            DisplayTimer.Enabled = false;
            ItemValueResult[] itemValueQueue = null;
            try
            {
                int i = 0;
                lock (this.thisLock1)
                {
                    // The early return must re-enable the timer itself, because it skips the
                    // Enabled = true at the end.
                    if (ValueQueue.Count <= 0)
                    {                        
                        DisplayTimer.Enabled = true;
                        return;
                    }

                    i = 0;
                    // The array is sized from Count under the lock, so it matches exactly what the
                    // loop dequeues. With three queued values the array has three slots, i ends at
                    // 3 and the queue is left empty.
                    itemValueQueue = new ItemValueResult[ValueQueue.Count];
                    while (ValueQueue.Count > 0)
                    {
                        // Each entry is cast to ItemValueResult. An entry of another type throws
                        // and ends the tick through the catch below, and the lock statement still
                        // releases thisLock1.
                        itemValueQueue[i++] = (ItemValueResult)ValueQueue.Dequeue();
                    }
                }//lock

                // handle all readed values                                       
                foreach (ItemValueResult itemValue in itemValueQueue)
                {
                    // Values are handled in dequeue order, so a later value for the same item is
                    // applied after an earlier one.
                    CheckValuesForDisplaying(itemValue);                
                }
            }
            catch (Exception exc)
            {
                // Exceptions are caught here without logging, and the timer is still re-enabled
                // below.
                string f = exc.Message;
            }

            DisplayTimer.Enabled = true;
        }

        /// <summary>
        /// Paints the figures list in list order, each figure through its own Paint with the clip
        /// rectangle and the panel's scroll offset. At the same time it finds the furthest right
        /// and bottom extent of the measured figures. That extent plus a 10 pixel margin becomes
        /// the panel's AutoScrollMinSize. Figure types not named in the chain are neither painted
        /// nor measured.
        /// </summary>
        private void pictureBox1_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {            
            try
            {
                Graphics g = e.Graphics;            //create using graphic object
                // AutoScrollPosition is negative when the panel is scrolled, and this offset is
                // passed unchanged to every Paint call below.
                Size ScrolledOffset = new Size(this.splitContainer1.Panel2.AutoScrollPosition);
                float maxWidth = 0;
                float maxHeight = 0;

                //first draw all lines
                foreach (object drawingEle in this.figures)
                {
                    // This is a single pass in list order, so later figures draw over earlier
                    // ones. If one tested type derived from another tested earlier, the earlier
                    // branch would take it.
                    if (drawingEle is Line)
                    {
                        Line linedraw = drawingEle as Line;
                        // Every painted type gets the same clip rectangle, scroll offset, 1024 and
                        // 1024 arguments and PaintMode.Standard; only the anchor used for the
                        // extent differs by type.
                        linedraw.Paint(g, e.ClipRectangle, ScrolledOffset, 1024, 1024, PaintMode.Standard);

                        // A line's extent is the larger of its start and end centers on each axis;
                        // its mid point is not included.
                        maxWidth = Math.Max(maxWidth, linedraw.Start.CenterX);
                        maxWidth = Math.Max(maxWidth, linedraw.End.CenterX);
                        maxHeight = Math.Max(maxHeight, linedraw.Start.CenterY);
                        maxHeight = Math.Max(maxHeight, linedraw.End.CenterY);
                    }
                    else if (drawingEle is Circle)
                    {                
                        Circle circleDraw = drawingEle as Circle;
                        circleDraw.Paint(g, e.ClipRectangle, ScrolledOffset, 1024, 1024, PaintMode.Standard);

                        // Boxed shapes measure from the center of their TopLeft anchor plus width
                        // and height. Example: a TopLeft center at (100, 50) with width 40.5 and
                        // height 20 gives 140.5 and 70.
                        maxWidth = Math.Max(maxWidth, circleDraw[CircleAnchors.TopLeft].CenterX + circleDraw.Width);
                        maxHeight = Math.Max(maxHeight, circleDraw[CircleAnchors.TopLeft].CenterY + circleDraw.Height);
                    }
                    else if (drawingEle is Square)
                    {
                        Square sqDraw = drawingEle as Square;
                        sqDraw.Paint(g, e.ClipRectangle, ScrolledOffset, 1024, 1024, PaintMode.Standard);

                        maxWidth = Math.Max(maxWidth, sqDraw[SquareAnchors.TopLeft].CenterX + sqDraw.Width);
                        maxHeight = Math.Max(maxHeight, sqDraw[SquareAnchors.TopLeft].CenterY + sqDraw.Height);
                    }
                    else if (drawingEle is Triangle)
                    {
                        Triangle triaDraw = drawingEle as Triangle;
                        triaDraw.Paint(g, e.ClipRectangle, ScrolledOffset, 1024, 1024, PaintMode.Standard);

                        // The triangle takes X from Corner2 and Y from Corner1 before adding its
                        // size.
                        maxWidth = Math.Max(maxWidth, triaDraw[TriangleAnchors.Corner2].CenterX + triaDraw.Width);
                        maxHeight = Math.Max(maxHeight, triaDraw[TriangleAnchors.Corner1].CenterY + triaDraw.Height);
                    }
                    else if (drawingEle is Textout)
                    { 
                        Textout textDraw = drawingEle as Textout;
                        textDraw.Paint(g, e.ClipRectangle, ScrolledOffset, 1024, 1024, PaintMode.Standard);

                        maxWidth = Math.Max(maxWidth, textDraw[TextoutAnchors.TopLeft].CenterX + textDraw.Width);
                        maxHeight = Math.Max(maxHeight, textDraw[TextoutAnchors.TopLeft].CenterY + textDraw.Height);
                    }
                    else if (drawingEle is TextInput)
                    {
                        TextInput textinput = drawingEle as TextInput;
                        textinput.Paint(g, e.ClipRectangle, ScrolledOffset, 1024, 1024, PaintMode.Standard);

                        maxWidth = Math.Max(maxWidth, textinput[TextInputAnchors.TopLeft].CenterX + textinput.Width);
                        maxHeight = Math.Max(maxHeight, textinput[TextInputAnchors.TopLeft].CenterY + textinput.Height);
                    }
                    else if (drawingEle is TextLabel)
                    {
                        TextLabel textLabel = drawingEle as TextLabel;
                        textLabel.Paint(g, e.ClipRectangle, ScrolledOffset, 1024, 1024, PaintMode.Standard);

                        maxWidth = Math.Max(maxWidth, textLabel[TextLabelAnchors.TopLeft].CenterX + textLabel.Width);
                        maxHeight = Math.Max(maxHeight, textLabel[TextLabelAnchors.TopLeft].CenterY + textLabel.Height);
                    }
                    else if (drawingEle is BarDiaClass)
                    {
                        // Bar diagrams are measured in this handler but not painted.
                        BarDiaClass barDia = drawingEle as BarDiaClass;

                        maxWidth = Math.Max(maxWidth, barDia[BardiaAnchors.TopLeft].CenterX + barDia.Width);
                        maxHeight = Math.Max(maxHeight, barDia[BardiaAnchors.TopLeft].CenterY + barDia.Height);
                    }
                }

                // max width and height
                if (maxWidth > 0) 
                    maxWidth += 10;   // 10 Pixel space
                // The margin is added only when something was measured, so an empty figures list
                // gives a minimum size of 0 by 0. Continuing the example, 140.5 becomes 150.5 and
                // 70 becomes 80.
                if (maxHeight > 0) maxHeight += 10;

                // Ceiling rounds up so the last partial pixel stays inside the scroll area, for
                // example 150.5 becomes 151. The size is set on every paint, so it follows figures
                // moved or rescaled by ChangeFigures and ChangeFigures2.
                this.splitContainer1.Panel2.AutoScrollMinSize = new Size((int)Math.Ceiling(maxWidth), (int)Math.Ceiling(maxHeight));
            }
            catch (Exception exc)
            {
                DebugInfo.AddMessageToLogFile(1, "(NI-PG3) Exception: " + exc.Message);
                // The error is logged and also shown in a box. Since this runs while painting, a
                // figure that keeps failing raises the box on each repaint.
                MessageBox.Show(exc.Message, "Exception",
                        MessageBoxButtons.OK, MessageBoxIcon.Stop);
            } // catch            
        } // pictureBox1_Paint

        /// <summary>
        /// Renders the picture box at its current size into a new Bitmap through
        /// Control.DrawToBitmap, with bounds that cover the whole control. The Bitmap is created
        /// here and handed back, so disposing it is left to the caller.
        /// </summary>
        public Bitmap GetBitmap()
        {
            Bitmap bitmap = new Bitmap(this.pictureBox1.Width, this.pictureBox1.Height);
            Rectangle rectangle = new Rectangle(0, 0, this.pictureBox1.Width,
                this.pictureBox1.Height);
            this.pictureBox1.DrawToBitmap(bitmap, rectangle);

            return bitmap;
        }
        /// <summary>
        /// Scales every figure in place, by factorX horizontally and factorY vertically, starting
        /// from its current values, so the calls compound. Two calls with 2.0 leave the figures
        /// four times their size. A call with 0.5 and then one with 2.0 turns a Location X of 15
        /// into 7 and then 14. Font sizes follow factorY only, and an error stops the loop and is
        /// shown in a message box.
        /// </summary>
        private void ChangeFigures(float factorX, float factorY)
        {
            // count is read before the try, so the loop covers the figures present at the time of
            // the call.
            int count = figures.Count;
            try
            {            
                // Both factors must equal 1.0 exactly. Any other pair, including 1.0 with 1.0001,
                // goes through the loop and rebuilds the fonts.
                if (factorX == 1.0 && factorY == 1.0)
                    return;

                // change form objects, so that they are visible completly
                for (int i = 0; i < count; i++)
                {
                    object figureObj = figures[i];

                    // Lines have no size, so their start, mid and end points are scaled directly.
                    if (figureObj is Line)
                    {
                        Line line = figureObj as Line;

                        line.Start.Center = new PointF(line.Start.CenterX * factorX,
                                                    line.Start.CenterY * factorY);
                        line.Mid.Center = new PointF(line.Mid.CenterX * factorX,
                                                    line.Mid.CenterY * factorY);
                        line.End.Center = new PointF(line.End.CenterX * factorX,
                                                    line.End.CenterY * factorY);
                    }
                    else if (figureObj is Square)
                    {
                        Square sq = figureObj as Square;

                        sq.Width = sq.Width * factorX;
                        sq.Height = sq.Height * factorY;
                        // Location is a Point, so scaled coordinates are truncated toward zero: an
                        // X of 15 with factor 1.5 gives 22.5 and is stored as 22.
                        sq.Location = new Point((int)(sq.Location.X * factorX),
                                                (int)(sq.Location.Y * factorY));

                        // set font
                        sq.TxtFont = MakeNewFont(sq.textFont.Name, sq.textFont.Size * factorY,
                                       sq.textFont.Style);
                    }
                    else if (figureObj is Circle)
                    {
                        Circle ci = figureObj as Circle;

                        ci.Width = ci.Width * factorX;
                        ci.Height = ci.Height * factorY;
                        ci.Location = new Point((int)(ci.Location.X * factorX),
                                                (int)(ci.Location.Y * factorY));

                        //set font
                        ci.TxtFont = MakeNewFont(ci.textFont.Name, ci.textFont.Size * factorY,
                                        ci.textFont.Style);
                    }
                    else if (figureObj is Triangle)
                    {
                        Triangle tri = figureObj as Triangle;

                        tri.Width = tri.Width * factorX;
                        tri.Height = tri.Height * factorY;
                        tri.Location = new Point((int)(tri.Location.X * factorX),
                                                (int)(tri.Location.Y * factorY));
                        //set font
                        tri.TxtFont = MakeNewFont(tri.textFont.Name, tri.textFont.Size * factorY,
                                                tri.textFont.Style);
                    }
                    else if (figureObj is Textout)
                    {
                        Textout textOut = figureObj as Textout;

                        textOut.Width = textOut.Width * factorX;
                        textOut.Height = textOut.Height * factorY;
                        textOut.Location = new Point((int)(textOut.Location.X * factorX),
                                                (int)(textOut.Location.Y * factorY));
                        //set font
                        textOut.TxtFont = MakeNewFont(textOut.textFont.Name, textOut.textFont.Size * factorY,
                            textOut.textFont.Style);
                    }
                    else if (figureObj is TextInput)
                    {
                        // TextInput is resized and moved but keeps its font.
                        TextInput textIn = figureObj as TextInput;

                        textIn.Width = textIn.Width * factorX;
                        textIn.Height = textIn.Height * factorY;
                        textIn.Location = new Point((int)(textIn.Location.X * factorX),
                                                (int)(textIn.Location.Y * factorY));
                    }
                    else if (figureObj is TextLabel)
                    {
                        TextLabel textLabel = figureObj as TextLabel;

                        textLabel.Width = textLabel.Width * factorX;
                        textLabel.Height = textLabel.Height * factorY;
                        textLabel.Location = new Point((int)(textLabel.Location.X * factorX),
                                                (int)(textLabel.Location.Y * factorY));
                        //set font
                        textLabel.TxtFont = MakeNewFont(textLabel.textFont.Name, textLabel.textFont.Size * factorY, textLabel.textFont.Style);
                    }
                    else if (figureObj is ButtonClass)
                    {
                        // Buttons and diagrams keep their font in ChartFont, which is scaled by
                        // factorY like the text fonts above.
                        ButtonClass buttonItem = figureObj as ButtonClass;
                        buttonItem.Width = buttonItem.Width * factorX;
                        buttonItem.Height = buttonItem.Height * factorY;
                        buttonItem.Location = new Point((int)(buttonItem.Location.X * factorX),
                                                (int)(buttonItem.Location.Y * factorY));
                        // set font                        
                        buttonItem.ChartFont = MakeNewFont(buttonItem.ChartFont.Name, buttonItem.ChartFont.Size * factorY, buttonItem.ChartFont.Style);                                                                        
                    }
                    else if (figureObj is BarDiaClass)
                    {
                        BarDiaClass barDia = figureObj as BarDiaClass;
                        barDia.Width = barDia.Width * factorX;
                        barDia.Height = barDia.Height * factorY;
                        barDia.Location = new Point((int)(barDia.Location.X * factorX),
                                                (int)(barDia.Location.Y * factorY));
                        // set font                        
                        barDia.ChartFont = MakeNewFont(barDia.ChartFont.Name, barDia.ChartFont.Size * factorY, barDia.ChartFont.Style);
                    }
                    else if (figureObj is TableDiaClass)
                    {
                        TableDiaClass tableDia = figureObj as TableDiaClass;
                        tableDia.Width = tableDia.Width * factorX;
                        tableDia.Height = tableDia.Height * factorY;
                        tableDia.Location = new Point((int)(tableDia.Location.X * factorX),
                                                (int)(tableDia.Location.Y * factorY));
                        tableDia.ChartFont = MakeNewFont(tableDia.ChartFont.Name, tableDia.ChartFont.Size * factorY, tableDia.ChartFont.Style);
                    }
                    else if (figureObj is TableDia1Class)
                    {
                        TableDia1Class tableDia1 = figureObj as TableDia1Class;
                        tableDia1.Width = tableDia1.Width * factorX;
                        tableDia1.Height = tableDia1.Height * factorY;
                        tableDia1.Location = new Point((int)(tableDia1.Location.X * factorX),
                                                (int)(tableDia1.Location.Y * factorY));
                        tableDia1.ChartFont = MakeNewFont(tableDia1.ChartFont.Name, tableDia1.ChartFont.Size * factorY, tableDia1.ChartFont.Style);
                    }
                    else if (figureObj is TableDiaHisClass)
                    {
                        TableDiaHisClass tableDia1 = figureObj as TableDiaHisClass;
                        tableDia1.Width = tableDia1.Width * factorX;
                        tableDia1.Height = tableDia1.Height * factorY;
                        tableDia1.Location = new Point((int)(tableDia1.Location.X * factorX),
                                                (int)(tableDia1.Location.Y * factorY));
                        tableDia1.ChartFont = MakeNewFont(tableDia1.ChartFont.Name, tableDia1.ChartFont.Size * factorY, tableDia1.ChartFont.Style);
                    }
                    else if (figureObj is TableDiaAlrClass)
                    {
                        TableDiaAlrClass tableDia1 = figureObj as TableDiaAlrClass;
                        tableDia1.Width = tableDia1.Width * factorX;
                        tableDia1.Height = tableDia1.Height * factorY;
                        tableDia1.Location = new Point((int)(tableDia1.Location.X * factorX),
                                                (int)(tableDia1.Location.Y * factorY));

                        tableDia1.ChartFont = MakeNewFont(tableDia1.ChartFont.Name, tableDia1.ChartFont.Size * factorY, tableDia1.ChartFont.Style);
                    }
                    else if (figureObj is LineDiaClass)
                    {
                        LineDiaClass lineDia1 = figureObj as LineDiaClass;
                        lineDia1.Width = lineDia1.Width * factorX;
                        lineDia1.Height = lineDia1.Height * factorY;
                        lineDia1.Location = new Point((int)(lineDia1.Location.X * factorX),
                                                (int)(lineDia1.Location.Y * factorY));
                        lineDia1.ChartFont = MakeNewFont(lineDia1.ChartFont.Name, lineDia1.ChartFont.Size * factorY, lineDia1.ChartFont.Style);
                    }
                    else if (figureObj is LineDia)
                    {
                        LineDia lineDia1 = figureObj as LineDia;
                        lineDia1.Width = lineDia1.Width * factorX;
                        lineDia1.Height = lineDia1.Height * factorY;
                        lineDia1.Location = new Point((int)(lineDia1.Location.X * factorX),
                                                (int)(lineDia1.Location.Y * factorY));
                        lineDia1.ChartFont = MakeNewFont(lineDia1.ChartFont.Name, lineDia1.ChartFont.Size * factorY, lineDia1.ChartFont.Style);
                    }
                    else if (figureObj is LineDia1His)
                    {
                        LineDia1His lineDia1 = figureObj as LineDia1His;
                        lineDia1.Width = lineDia1.Width * factorX;
                        lineDia1.Height = lineDia1.Height * factorY;
                        lineDia1.Location = new Point((int)(lineDia1.Location.X * factorX),
                                                (int)(lineDia1.Location.Y * factorY));
                        lineDia1.ChartFont = MakeNewFont(lineDia1.ChartFont.Name, lineDia1.ChartFont.Size * factorY, lineDia1.ChartFont.Style);
                    }
                    else if (figureObj is LineDia2His)
                    {
                        LineDia2His lineDia1 = figureObj as LineDia2His;
                        lineDia1.Width = lineDia1.Width * factorX;
                        lineDia1.Height = lineDia1.Height * factorY;
                        lineDia1.Location = new Point((int)(lineDia1.Location.X * factorX),
                                                (int)(lineDia1.Location.Y * factorY));
                        lineDia1.ChartFont = MakeNewFont(lineDia1.ChartFont.Name, lineDia1.ChartFont.Size * factorY, lineDia1.ChartFont.Style);
                    }
                }//for
            }
            catch (Exception ex)
            {
                // A failure in one figure ends the loop, so later figures keep their old scale
                // while earlier ones have already changed.
                MessageBox.Show(ex.Message, "Exception",
                        MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
        }

        /// <summary>
        /// Scales every figure from its unscaled copy at the same index in figuresOrg, so the
        /// result is absolute rather than cumulative. Calling it with 1.5 twice gives 1.5 times the
        /// original size both times, and calling it with 1.0 and 1.0 restores the original layout.
        /// figuresOrg must hold at least as many entries as figures, with the same type at each
        /// index; otherwise the as casts give null and the first access throws into the catch.
        /// </summary>
        private void ChangeFigures2(float factorX, float factorY)
        {
            int count = figures.Count;
            try
            {
                // Zero or negative factors are raised to 0.1, so every figure keeps a positive
                // scale; a factor of -2 behaves like 0.1.
                if (factorX <= 0)
                    factorX = 0.1f;
                if (factorY <= 0)
                    factorY = 0.1f;


                // change form objects, so that they are visible completly
                for (int i = 0; i < count; i++)
                {
                    object figureObj = figures[i];
                    object figureObjOrg = figuresOrg[i];
                    if (figureObj is Line)
                    {
                        Line line = figureObj as Line;
                        Line lineOrg = figureObjOrg as Line;

                        // Values are read from lineOrg and written to line, so the copy in
                        // figuresOrg is never changed and later calls start from the same values.
                        line.Start.Center = new PointF(lineOrg.Start.CenterX * factorX,
                                lineOrg.Start.CenterY * factorY);
                        line.Mid.Center = new PointF(lineOrg.Mid.CenterX * factorX,
                            lineOrg.Mid.CenterY * factorY);
                        line.End.Center = new PointF(lineOrg.End.CenterX * factorX,
                            lineOrg.End.CenterY * factorY);
                        // Called after the figure's own values are set, so CheckPictureBoxSize
                        // receives the scaled location, height and width.
                        CheckPictureBoxSize(line.Location, line.Height, line.Width);
                    }
                    else if (figureObj is Square)
                    {
                        Square sq = figureObj as Square;
                        Square sqOrg = figureObjOrg as Square;

                        sq.Width = sqOrg.Width * factorX;
                        sq.Height = sqOrg.Height * factorY;
                        // Location is truncated as in ChangeFigures, but because each call starts
                        // from the original, the truncation error does not build up over calls.
                        sq.Location = new Point((int)(sqOrg.Location.X * factorX),
                                                (int)(sqOrg.Location.Y * factorY));

                        // set font
                        sq.textFont = MakeNewFont(sqOrg.textFont.Name, sqOrg.textFont.Size * factorY,
                                       sqOrg.textFont.Style);
                        CheckPictureBoxSize(sq.Location, sq.Height, sq.Width);
                    }
                    else if (figureObj is Circle)
                    {
                        Circle ci = figureObj as Circle;
                        Circle ciOrg = figureObjOrg as Circle;

                        ci.Width = ciOrg.Width * factorX;
                        ci.Height = ciOrg.Height * factorY;
                        ci.Location = new Point((int)(ciOrg.Location.X * factorX),
                                                (int)(ciOrg.Location.Y * factorY));

                        //set font
                        ci.TxtFont = MakeNewFont(ciOrg.textFont.Name, ciOrg.textFont.Size * factorY,
                                        ciOrg.textFont.Style);
                        CheckPictureBoxSize(ci.Location, ci.Height, ci.Width);
                    }
                    else if (figureObj is Triangle)
                    {
                        Triangle tri = figureObj as Triangle;
                        Triangle triOrg = figureObjOrg as Triangle;

                        tri.Width = triOrg.Width * factorX;
                        tri.Height = triOrg.Height * factorY;
                        tri.Location = new Point((int)(triOrg.Location.X * factorX),
                                                (int)(triOrg.Location.Y * factorY));
                        //set font
                        tri.TxtFont = MakeNewFont(triOrg.textFont.Name, triOrg.textFont.Size * factorY,
                                                triOrg.textFont.Style);
                        CheckPictureBoxSize(tri.Location, tri.Height, tri.Width);
                    }
                    else if (figureObj is Textout)
                    {
                        Textout textOut = figureObj as Textout;
                        Textout textOutOrg = figureObjOrg as Textout;

                        textOut.Width = textOutOrg.Width * factorX;
                        textOut.Height = textOutOrg.Height * factorY;
                        textOut.Location = new Point((int)(textOutOrg.Location.X * factorX),
                                                (int)(textOutOrg.Location.Y * factorY));
                        //set font
                        textOut.TxtFont = MakeNewFont(textOutOrg.textFont.Name, textOutOrg.textFont.Size * factorY,
                            textOutOrg.textFont.Style);
                        CheckPictureBoxSize(textOut.Location, textOut.Height, textOut.Width);
                    }
                    else if (figureObj is TextInput)
                    {
                        TextInput textIn = figureObj as TextInput;
                        TextInput textInOrg = figureObjOrg as TextInput;
                        textIn.Width = textInOrg.Width * factorX;
                        textIn.Height = textInOrg.Height * factorY;
                        textIn.Location = new Point((int)(textInOrg.Location.X * factorX),
                                                (int)(textInOrg.Location.Y * factorY));
                        CheckPictureBoxSize(textIn.Location, textIn.Height, textIn.Width);
                    }
                    else if (figureObj is TextLabel)
                    {
                        TextLabel textLabel = figureObj as TextLabel;
                        TextLabel textLabelOrg = figureObjOrg as TextLabel;
                        textLabel.Width = textLabelOrg.Width * factorX;
                        textLabel.Height = textLabelOrg.Height * factorY;
                        textLabel.Location = new Point((int)(textLabelOrg.Location.X * factorX),
                                                (int)(textLabelOrg.Location.Y * factorY));
                        //set font
                        textLabel.TxtFont = MakeNewFont(textLabelOrg.textFont.Name, textLabelOrg.textFont.Size * factorY, textLabelOrg.textFont.Style);
                        CheckPictureBoxSize(textLabel.Location, textLabel.Height, textLabel.Width);
                    }
                    else if (figureObj is ButtonClass)
                    {
                        ButtonClass buttonItem = figureObj as ButtonClass;
                        ButtonClass buttonItemOrg = figureObjOrg as ButtonClass;
                        buttonItem.Location = new Point((int)(buttonItemOrg.Location.X * factorX),
                                                (int)(buttonItemOrg.Location.Y * factorY));
                        // set font                        
                        buttonItem.ChartFont = MakeNewFont(buttonItemOrg.ChartFont.Name, buttonItemOrg.ChartFont.Size * factorY,
                            buttonItemOrg.ChartFont.Style);
                        buttonItem.Width = buttonItemOrg.Width * factorX;
                        buttonItem.Height = buttonItemOrg.Height * factorY;
                        // Runs after location, font, width and height are all set, so it works
                        // from the complete scaled geometry; the diagrams below call
                        // SetToNewSizeAndPosition at the same point.
                        buttonItem.SetButtonParameter();
                        CheckPictureBoxSize(buttonItem.Location, buttonItem.Height, buttonItem.Width);
                    }
                    else if (figureObj is BarDiaClass)
                    {
                        BarDiaClass barDia = figureObj as BarDiaClass;
                        BarDiaClass barDiaOrg = figureObjOrg as BarDiaClass;

                        barDia.Location = new Point((int)(barDiaOrg.Location.X * factorX),
                                                (int)(barDiaOrg.Location.Y * factorY));
                        // set font                        
                        barDia.ChartFont = MakeNewFont(barDiaOrg.ChartFont.Name, barDiaOrg.ChartFont.Size * factorY, barDiaOrg.ChartFont.Style);
                        barDia.Width = barDiaOrg.Width * factorX;
                        barDia.Height = barDiaOrg.Height * factorY;
                        barDia.SetToNewSizeAndPosition();
                        CheckPictureBoxSize(barDia.Location, barDia.Height, barDia.Width);
                    }
                    else if (figureObj is TableDiaClass)
                    {
                        TableDiaClass tableDia = figureObj as TableDiaClass;
                        TableDiaClass tableDiaOrg = figureObjOrg as TableDiaClass;
                        tableDia.Location = new Point((int)(tableDiaOrg.Location.X * factorX),
                                                (int)(tableDiaOrg.Location.Y * factorY));
                        tableDia.ChartFont = MakeNewFont(tableDiaOrg.ChartFont.Name, tableDiaOrg.ChartFont.Size * factorY, tableDiaOrg.ChartFont.Style);
                        tableDia.Width = tableDiaOrg.Width * factorX;
                        tableDia.Height = tableDiaOrg.Height * factorY;
                        tableDia.SetToNewSizeAndPosition();
                        CheckPictureBoxSize(tableDia.Location, tableDia.Height, tableDia.Width);
                    }
                    else if (figureObj is TableDia1Class)
                    {
                        TableDia1Class tableDia1 = figureObj as TableDia1Class;
                        TableDia1Class tableDia1Org = figureObjOrg as TableDia1Class;

                        tableDia1.Location = new Point((int)(tableDia1Org.Location.X * factorX),
                                                (int)(tableDia1Org.Location.Y * factorY));
                        tableDia1.ChartFont = MakeNewFont(tableDia1Org.ChartFont.Name, tableDia1Org.ChartFont.Size * factorY, tableDia1Org.ChartFont.Style);
                        tableDia1.Width = tableDia1Org.Width * factorX;
                        tableDia1.Height = tableDia1Org.Height * factorY;
                        tableDia1.SetToNewSizeAndPosition();
                        CheckPictureBoxSize(tableDia1.Location, tableDia1.Height, tableDia1.Width);
                    }
                    else if (figureObj is TableDiaHisClass)
                    {
                        TableDiaHisClass tableDia1 = figureObj as TableDiaHisClass;
                        TableDiaHisClass tableDia1Org = figureObjOrg as TableDiaHisClass;

                        tableDia1.Location = new Point((int)(tableDia1Org.Location.X * factorX),
                                                (int)(tableDia1Org.Location.Y * factorY));
                        tableDia1.ChartFont = MakeNewFont(tableDia1Org.ChartFont.Name, tableDia1Org.ChartFont.Size * factorY, tableDia1Org.ChartFont.Style);
                        tableDia1.Width = tableDia1Org.Width * factorX;
                        tableDia1.Height = tableDia1Org.Height * factorY;
                        tableDia1.SetToNewSizeAndPosition();
                        CheckPictureBoxSize(tableDia1.Location, tableDia1.Height, tableDia1.Width);
                    }
                    else if (figureObj is TableDiaAlrClass)
                    {
                        TableDiaAlrClass tableDia1 = figureObj as TableDiaAlrClass;
                        TableDiaAlrClass tableDia1Org = figureObjOrg as TableDiaAlrClass;

                        tableDia1.Location = new Point((int)(tableDia1Org.Location.X * factorX),
                                                (int)(tableDia1Org.Location.Y * factorY));
                        tableDia1.ChartFont = MakeNewFont(tableDia1Org.ChartFont.Name, tableDia1Org.ChartFont.Size * factorY, tableDia1Org.ChartFont.Style);
                        tableDia1.Width = tableDia1Org.Width * factorX;
                        tableDia1.Height = tableDia1Org.Height * factorY;
                        tableDia1.SetToNewSizeAndPosition();
                        CheckPictureBoxSize(tableDia1.Location, tableDia1.Height, tableDia1.Width);
                    }
                    else if (figureObj is LineDiaClass)
                    {
                        LineDiaClass lineDia1 = figureObj as LineDiaClass;
                        LineDiaClass lineDia1Org = figureObjOrg as LineDiaClass;

                        lineDia1.Location = new Point((int)(lineDia1Org.Location.X * factorX),
                                                (int)(lineDia1Org.Location.Y * factorY));
                        lineDia1.ChartFont = MakeNewFont(lineDia1Org.ChartFont.Name, lineDia1Org.ChartFont.Size * factorY, lineDia1Org.ChartFont.Style);
                        lineDia1.Width = lineDia1Org.Width * factorX;
                        lineDia1.Height = lineDia1Org.Height * factorY;
                        lineDia1.SetToNewSizeAndPosition();
                        CheckPictureBoxSize(lineDia1.Location, lineDia1.Height, lineDia1.Width);
                    }
                    else if (figureObj is LineDia)
                    {
                        LineDia lineDia1 = figureObj as LineDia;
                        LineDia lineDia1Org = figureObjOrg as LineDia;

                        lineDia1.Location = new Point((int)(lineDia1Org.Location.X * factorX),
                                                (int)(lineDia1Org.Location.Y * factorY));
                        lineDia1.ChartFont = MakeNewFont(lineDia1Org.ChartFont.Name, lineDia1Org.ChartFont.Size * factorY, lineDia1Org.ChartFont.Style);
                        lineDia1.Width = lineDia1Org.Width * factorX;
                        lineDia1.Height = lineDia1Org.Height * factorY;
                        lineDia1.SetToNewSizeAndPosition();
                        CheckPictureBoxSize(lineDia1.Location, lineDia1.Height, lineDia1.Width);
                    }
                    else if (figureObj is LineDia1His)
                    {
                        LineDia1His lineDia1 = figureObj as LineDia1His;
                        LineDia1His lineDia1Org = figureObjOrg as LineDia1His;

                        lineDia1.Location = new Point((int)(lineDia1Org.Location.X * factorX),
                                                (int)(lineDia1Org.Location.Y * factorY));
                        lineDia1.ChartFont = MakeNewFont(lineDia1Org.ChartFont.Name, lineDia1Org.ChartFont.Size * factorY, lineDia1Org.ChartFont.Style);
                        lineDia1.Width = lineDia1Org.Width * factorX;
                        lineDia1.Height = lineDia1Org.Height * factorY;
                        lineDia1.SetToNewSizeAndPosition();
                        CheckPictureBoxSize(lineDia1.Location, lineDia1.Height, lineDia1.Width);
                    }
                    else if (figureObj is LineDia2His)
                    {
                        LineDia2His lineDia1 = figureObj as LineDia2His;
                        LineDia2His lineDia1Org = figureObjOrg as LineDia2His;
                        lineDia1.Location = new Point((int)(lineDia1Org.Location.X * factorX),
                                                (int)(lineDia1Org.Location.Y * factorY));
                        lineDia1.ChartFont = MakeNewFont(lineDia1Org.ChartFont.Name, lineDia1Org.ChartFont.Size * factorY, lineDia1Org.ChartFont.Style);
                        lineDia1.Width = lineDia1Org.Width * factorX;
                        lineDia1.Height = lineDia1Org.Height * factorY;
                        lineDia1.SetToNewSizeAndPosition();
                        CheckPictureBoxSize(lineDia1.Location, lineDia1.Height, lineDia1.Width);
                    }
                }//for
            }
            catch (Exception ex)
            {
                // As in ChangeFigures, the first failure ends the loop, and the earlier figures
                // stay rescaled.
                MessageBox.Show(ex.Message, "Exception",
                        MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
        }

        /// <summary>
        /// Builds the scaled fonts for both rescale methods. Sizes at or below 1 are raised to 1,
        /// because the Font constructor rejects sizes of zero or less; an 8 point font scaled by
        /// 0.1 gives 0.8 and comes back as 1 point. Each call returns a new Font object.
        /// </summary>
        private System.Drawing.Font MakeNewFont(string Name, float Size, FontStyle Style)
        {
            if (Size <= 1)
                Size = 1;
            return new Font(Name, Size, Style);
           
        }
    }
}
