/*
 * Turns OPC DA item values into display text and colours, and handles mouse interaction with the
 * figures drawn on the process diagram. A click walks the figures list and hands the first figure
 * that reports an action to DoAction. DoAction routes to DoButton for navigation and menu or
 * toolbar toggles, or to DoWrite for value writes and toggles. DoWrite collects the figure's item
 * settings, asks CheckPassword for rights, then sends the value through WriteItemValue to each
 * target item on m_Subscription. DoRead fills ValueQueue from the same subscription while holding
 * thisLock1.
 */
using System;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;

using TordeVel;
using NorlaRel;
using Opc;
using Opc.Da;
using Convert = System.Convert;
using Opc.Hda;

namespace GALMEVIA
{
    internal partial class ProcessDiagramForm : Form
    {
        /// <summary>
        /// Builds the display text and colour for one item and reports whether either changed. It
        /// returns true only when the colour differs or the new text is non-empty and differs; the
        /// ref arguments are overwritten only then. Example: ShowName, ShowValue and ShowUnit all
        /// set, name "T1", double value 12.3456, NoDecimals 2, unit "bar" gives "T1 12.35 bar".
        /// </summary>
        private bool GetNewOutput(
            Opc.Da.ItemValueResult value,
            Itemparam param,
            ref string szText,
            ref System.Drawing.Color color)
        {
            // Any exception is shown in place of the value: the message becomes the text,
            // ErrorColor becomes the colour, and the method reports a change.
            try
            {
                // A missing result or a missing value leaves the current text and colour as they
                // are.
                if (value == null || value.Value == null)
                {
                    return false;
                }

                string szName = param.Itemname;

                // The result must belong to this figure's item, so updates for other items in the
                // same read are ignored.
                if (string.IsNullOrEmpty(szName) || szName != value.ItemName)
                {
                    return false;
                }

                string szString = null;
                // The colour is computed before the text so that a colour-only change is still
                // reported when every Show flag is off.
                Color discolor = GetColor(value, param);

                if (param.ShowName)
                {
                    szString = szName;
                }

                if (param.ShowValue)
                {
                    // Only exact double and float values are rounded; other numeric types such as
                    // int fall through to plain ToString.
                    if (value.Value.GetType() == typeof(double) ||
                        value.Value.GetType() == typeof(float))
                    {
                        double fout = Convert.ToDouble(value.Value);

                        // A freshly constructed NumberFormatInfo is culture-invariant, so the
                        // decimal separator is always "." whatever the UI culture; NoDecimals only
                        // sets the digit count for the "F" format.
                        NumberFormatInfo decFormat = new NumberFormatInfo();
                        decFormat.NumberDecimalDigits = Convert.ToInt32(param.NoDecimals);
                        // Each part is joined to the previous one with a single space, and no
                        // separator is added when nothing precedes it.
                        szString += string.IsNullOrEmpty(szString) ?
                            fout.ToString("F", decFormat) :
                            " " + fout.ToString("F", decFormat);
                    }
                    else
                    {
                        szString += string.IsNullOrEmpty(szString) ?
                            value.Value.ToString() :
                            " " + value.Value.ToString();
                    }
                }

                if (param.ShowUnit)
                {
                    szString += string.IsNullOrEmpty(szString) ?
                        param.Unit :
                        " " + param.Unit;
                }

                // An empty string never replaces existing text; with all Show flags off, only a
                // colour change is reported.
                if (discolor != color || 
                    (!string.IsNullOrEmpty(szString) && szText != szString))
                {
                    color = discolor;
                    szText = szString;
                    return true;
                }
            }
            catch (Exception ex)
            {
                szText = ex.Message;
                color = param.ErrorColor;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Runs the action of the first figure under the mouse pointer. Figures are tested in list
        /// order and the loop stops at the first hit, so an earlier figure in the list takes
        /// priority over a later one that overlaps it.
        /// </summary>
        private void pictureBox1_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                PointF ptf = new PointF(e.X, e.Y);
                // The panel's AutoScrollPosition, which WinForms reports as non-positive offsets
                // once the panel is scrolled, is passed along so each figure can map the click
                // from view to diagram coordinates.
                Size sz = new Size(splitContainer1.Panel2.AutoScrollPosition);
                int count = figures.Count;

                ElementFunction nRet = ElementFunction.None;
                Cursor = Cursors.Default;

                // Each branch casts to the concrete figure type because CheckMouseCoordForAction
                // is called per type rather than through a shared base.
                for (int i = 0; i < count; i++)
                {
                    object o = figures[i];
                    if (o is Line)
                    {
                        Line l = o as Line;
                        nRet = l.CheckMouseCoordForAction(ptf, sz);
                        if (nRet != ElementFunction.None)
                        {
                            // The action runs before the loop exits, so a dialog or a form close
                            // inside DoAction happens while this handler is still active.
                            DoAction(l, nRet);
                            break;
                        }
                    }
                    else if (o is Square)
                    {
                        Square l = o as Square;
                        nRet = l.CheckMouseCoordForAction(ptf, sz);
                        if (nRet != ElementFunction.None)
                        {
                            DoAction(l, nRet);
                            break;
                        }
                    }
                    else if (o is Circle)
                    {
                        Circle l = o as Circle;
                        nRet = l.CheckMouseCoordForAction(ptf, sz);
                        if (nRet != ElementFunction.None)
                        {
                            DoAction(l, nRet);
                            break;
                        }
                    }
                    else if (o is Triangle)
                    {
                        Triangle l = o as Triangle;
                        nRet = l.CheckMouseCoordForAction(ptf, sz);
                        if (nRet != ElementFunction.None)
                        {
                            DoAction(l, nRet);
                            break;
                        }
                    }
                    else if (o is Textout)
                    {
                        Textout l = o as Textout;
                        nRet = l.CheckMouseCoordForAction(ptf, sz);
                        if (nRet != ElementFunction.None)
                        {
                            DoAction(l, nRet);
                            break;
                        }
                    }
                    else if (o is BarDiaClass)
                    {
                        BarDiaClass l = o as BarDiaClass;
                        nRet = l.CheckMouseCoordForAction(ptf, sz);
                        if (nRet != ElementFunction.None)
                        {
                            DoAction(l, nRet);
                            break;
                        }
                    }
                    else if (o is ButtonClass)
                    {
                        ButtonClass l = o as ButtonClass;
                        nRet = l.CheckMouseCoordForAction(ptf, sz);
                        if (nRet != ElementFunction.None)
                        {
                            DoAction(l, nRet);
                            break;
                        }
                    }
                    else if (o is LineDia)
                    {
                        LineDia l = o as LineDia;
                        nRet = l.CheckMouseCoordForAction(ptf, sz);
                        if (nRet != ElementFunction.None)
                        {
                            DoAction(l, nRet);
                            break;
                        }
                    }
                    else if (o is LineDiaClass)
                    {
                        LineDiaClass l = o as LineDiaClass;
                        nRet = l.CheckMouseCoordForAction(ptf, sz);
                        if (nRet != ElementFunction.None)
                        {
                            DoAction(l, nRet);
                            break;
                        }
                    }
                    else if (o is TableDiaClass)
                    {
                        TableDiaClass l = o as TableDiaClass;
                        nRet = l.CheckMouseCoordForAction(ptf, sz);
                        if (nRet != ElementFunction.None)
                        {
                            DoAction(l, nRet);
                            break;
                        }
                    }
                    else if (o is TableDia1Class)
                    {
                        TableDia1Class l = o as TableDia1Class;
                        nRet = l.CheckMouseCoordForAction(ptf, sz);
                        if (nRet != ElementFunction.None)
                        {
                            DoAction(l, nRet);
                            break;
                        }
                    }
                    // Resetting after an unmatched figure keeps a later non-actionable figure from
                    // leaving a stale result; the reset is skipped only when a hit breaks out of
                    // the loop.
                    nRet = ElementFunction.None;
                }

                // The cursor is chosen from the hit that was acted on: Arrow for WriteValue and
                // Hand for Button. Toggle is not listed, so it keeps the Default set before the
                // loop.
                if (nRet == ElementFunction.None)
                {
                    Cursor = Cursors.Default;
                }
                else if (nRet == ElementFunction.WriteValue)
                {
                    Cursor = Cursors.Arrow;
                }
                else if (nRet == ElementFunction.Button)
                {
                    Cursor = Cursors.Hand;
                }
            }
            catch (Exception ex)
            {
                // Failures are logged with their own tag and also shown to the user, because a
                // click is a deliberate action.
                DebugInfo.AddMessageToLogFile(
                    1, "(NI-PG5) Exception: " + ex.Message);

                MessageBox.Show(ex.Message,
                    "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Uses the same hit test as the click handler but only updates the cursor, so hovering
        /// over any actionable figure shows a hand. No action is run here.
        /// </summary>
        private void pictureBox1_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                PointF ptf = new PointF(e.X, e.Y);
                Size sz = new Size(splitContainer1.Panel2.AutoScrollPosition);
                int count = figures.Count;

                ElementFunction nRet = ElementFunction.None;
                Cursor = Cursors.Default;

                for (int i = 0; i < count; i++)
                {
                    object o = figures[i];
                    if (o is Line)
                    {
                        Line l = o as Line;
                        nRet = l.CheckMouseCoordForAction(ptf, sz);
                        if (nRet != ElementFunction.None)
                        {
                            break;
                        }
                    }
                    else if (o is Square)
                    {
                        Square l = o as Square;
                        nRet = l.CheckMouseCoordForAction(ptf, sz);
                        if (nRet != ElementFunction.None)
                        {
                            break;
                        }
                    }
                    else if (o is Circle)
                    {
                        Circle l = o as Circle;
                        nRet = l.CheckMouseCoordForAction(ptf, sz);
                        if (nRet != ElementFunction.None)
                        {
                            break;
                        }
                    }
                    else if (o is Triangle)
                    {
                        Triangle l = o as Triangle;
                        nRet = l.CheckMouseCoordForAction(ptf, sz);
                        if (nRet != ElementFunction.None)
                        {
                            break;
                        }
                    }
                    else if (o is Textout)
                    {
                        Textout l = o as Textout;
                        nRet = l.CheckMouseCoordForAction(ptf, sz);
                        if (nRet != ElementFunction.None)
                        {
                            break;
                        }
                    }
                    else if (o is BarDiaClass)
                    {
                        BarDiaClass l = o as BarDiaClass;
                        nRet = l.CheckMouseCoordForAction(ptf, sz);
                        if (nRet != ElementFunction.None)
                        {
                            break;
                        }
                    }
                    else if (o is ButtonClass)
                    {
                        ButtonClass l = o as ButtonClass;
                        nRet = l.CheckMouseCoordForAction(ptf, sz);
                        if (nRet != ElementFunction.None)
                        {
                            break;
                        }
                    }
                    else if (o is LineDia)
                    {
                        LineDia l = o as LineDia;
                        nRet = l.CheckMouseCoordForAction(ptf, sz);
                        if (nRet != ElementFunction.None)
                        {
                            break;
                        }
                    }
                    else if (o is LineDiaClass)
                    {
                        LineDiaClass l = o as LineDiaClass;
                        nRet = l.CheckMouseCoordForAction(ptf, sz);
                        if (nRet != ElementFunction.None)
                        {
                            break;
                        }
                    }
                    else if (o is TableDiaClass)
                    {
                        TableDiaClass l = o as TableDiaClass;
                        nRet = l.CheckMouseCoordForAction(ptf, sz);
                        if (nRet != ElementFunction.None)
                        {
                            break;
                        }
                    }
                    else if (o is TableDia1Class)
                    {
                        TableDia1Class l = o as TableDia1Class;
                        nRet = l.CheckMouseCoordForAction(ptf, sz);
                        if (nRet != ElementFunction.None)
                        {
                            break;
                        }
                    }
                    // Same reset as in the click handler: only a break keeps a non-None result for
                    // the cursor choice below.
                    nRet = ElementFunction.None;
                }

                if (nRet == ElementFunction.None)
                {
                    Cursor = Cursors.Default;
                }
                else if (nRet == ElementFunction.WriteValue)
                {
                    Cursor = Cursors.Hand;
                }
                else if (nRet == ElementFunction.Button)
                {
                    Cursor = Cursors.Hand;
                }
                else if (nRet == ElementFunction.Toggle)
                {
                    Cursor = Cursors.Hand;
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged, not shown, so a failing hit test does not raise a
                // message box on every mouse move.
                DebugInfo.AddMessageToLogFile(
                    1, "(NI-PG6) Exception: " + ex.Message);
            }
        }

        /// <summary>
        /// Maps a hit result onto a handler. WriteValue opens the entry dialog and Toggle flips
        /// between the on and off values, both through DoWrite. Any other result, including None,
        /// does nothing.
        /// </summary>
        private void DoAction(object o, ElementFunction nRet)
        {
            // do the action
            if (nRet == ElementFunction.Button)
            {
                DoButton(o);
            }
            else if (nRet == ElementFunction.WriteValue)
            {
                DoWrite(o, false);
            }
            else if (nRet == ElementFunction.Toggle)
            {
                DoWrite(o, true);
            }
        }

        /// <summary>
        /// Writes a new value to the item or items linked to a figure. The value comes from the
        /// entry dialog, or in toggle mode from ValueOn/ValueOff. The defaults below apply when a
        /// figure does not supply its own: the full double range as limits, 3 decimals, and off/on
        /// values of 0 and 1.
        /// </summary>
        private void DoWrite(object o, bool bToggle)
        {
            string szItemname = null;
            string[] itemnames = null;
            double LowEU = double.MinValue;
            double HighEU = double.MaxValue;
            double ValueOff = 0;
            double valueOn = 1;
            object value = 0.0;
            short NoDecimals = 3;
            System.Type type;
            short nMode = 0;
            string szWriteOptions = "";

            try
            {
                // Only these seven figure types can write; any other figure, including the diagram
                // and table types, returns at the else branch without a prompt.
                if (o is Line)
                {
                    Line l = o as Line;
                    szItemname = l.ItemParam.Itemname;
                    // The configured write targets replace the figure's own item when present; see
                    // GetWriteItemIDs.
                    itemnames = GetWriteItemIDs(l.Action.WriteItems, szItemname);
                    LowEU = l.ItemParam.LowEU;
                    HighEU = l.ItemParam.HighEU;
                    value = l.ItemParam.Value;
                    NoDecimals = l.ItemParam.NoDecimals;
                    Opc.Da.accessRights access = (Opc.Da.accessRights)l.ItemParam.AccessRights;
                    type = l.ItemParam.Type;
                    nMode = (short)(int)l.Action.WRITEMODE;
                    szWriteOptions = l.Action.WRITEOPTIONS;
                }
                else if (o is Square)
                {
                    Square l = o as Square;
                    szItemname = l.ItemParam.Itemname;
                    itemnames = GetWriteItemIDs(l.Action.WriteItems, szItemname);
                    LowEU = l.ItemParam.LowEU;
                    HighEU = l.ItemParam.HighEU;
                    value = l.ItemParam.Value;
                    NoDecimals = l.ItemParam.NoDecimals;
                    Opc.Da.accessRights access = (Opc.Da.accessRights)l.ItemParam.AccessRights;
                    type = l.ItemParam.Type;
                    nMode = (short)(int)l.Action.WRITEMODE;
                    szWriteOptions = l.Action.WRITEOPTIONS;
                }
                else if (o is Circle)
                {
                    Circle l = o as Circle;
                    szItemname = l.ItemParam.Itemname;
                    itemnames = GetWriteItemIDs(l.Action.WriteItems, szItemname);
                    LowEU = l.ItemParam.LowEU;
                    HighEU = l.ItemParam.HighEU;
                    value = l.ItemParam.Value;
                    NoDecimals = l.ItemParam.NoDecimals;
                    Opc.Da.accessRights access = (Opc.Da.accessRights)l.ItemParam.AccessRights;
                    type = l.ItemParam.Type;
                    nMode = (short)(int)l.Action.WRITEMODE;
                    szWriteOptions = l.Action.WRITEOPTIONS;
                }
                else if (o is Triangle)
                {
                    Triangle l = o as Triangle;
                    szItemname = l.ItemParam.Itemname;
                    itemnames = GetWriteItemIDs(l.Action.WriteItems, szItemname);
                    LowEU = l.ItemParam.LowEU;
                    HighEU = l.ItemParam.HighEU;
                    value = l.ItemParam.Value;
                    NoDecimals = l.ItemParam.NoDecimals;
                    Opc.Da.accessRights access = (Opc.Da.accessRights)l.ItemParam.AccessRights;
                    type = l.ItemParam.Type;
                    nMode = (short)(int)l.Action.WRITEMODE;
                    szWriteOptions = l.Action.WRITEOPTIONS;
                }
                else if (o is Textout)
                {
                    Textout l = o as Textout;
                    szItemname = l.ItemParam.Itemname;
                    itemnames = GetWriteItemIDs(l.Action.WriteItems, szItemname);
                    LowEU = l.ItemParam.LowEU;
                    HighEU = l.ItemParam.HighEU;
                    value = l.ItemParam.Value;
                    NoDecimals = l.ItemParam.NoDecimals;
                    Opc.Da.accessRights access = (Opc.Da.accessRights)l.ItemParam.AccessRights;
                    type = l.ItemParam.Type;
                    nMode = (short)(int)l.Action.WRITEMODE;
                    szWriteOptions = l.Action.WRITEOPTIONS;
                }
                else if (o is BarDiaClass)
                {
                    BarDiaClass l = o as BarDiaClass;
                    szItemname = l.ItemParam.Itemname;
                    itemnames = GetWriteItemIDs(l.Action.WriteItems, szItemname);
                    LowEU = l.ItemParam.LowEU;
                    HighEU = l.ItemParam.HighEU;
                    value = l.ItemParam.Value;
                    NoDecimals = l.ItemParam.NoDecimals;
                    Opc.Da.accessRights access = (Opc.Da.accessRights)l.ItemParam.AccessRights;
                    type = l.ItemParam.Type;
                    nMode = (short)(int)l.Action.WRITEMODE;
                    szWriteOptions = l.Action.WRITEOPTIONS;
                }
                else if (o is ButtonClass)
                {
                    ButtonClass l = o as ButtonClass;
                    szItemname = l.ItemParam.Itemname;
                    itemnames = GetWriteItemIDs(l.Action.WriteItems, szItemname);
                    LowEU = l.ItemParam.LowEU;
                    HighEU = l.ItemParam.HighEU;
                    value = l.ItemParam.Value;
                    NoDecimals = l.ItemParam.NoDecimals;
                    Opc.Da.accessRights access = (Opc.Da.accessRights)l.ItemParam.AccessRights;
                    type = l.ItemParam.Type;
                    nMode = (short)(int)l.Action.WRITEMODE;
                    szWriteOptions = l.Action.WRITEOPTIONS;
                    // Only buttons carry their own on and off values; every other figure toggles
                    // between 0 and 1.
                    ValueOff = l.ValueOff;
                    valueOn = l.ValueOn;
                }
                else
                {
                    return;
                }

                // An empty target list, or a first entry that is null or empty, ends the method
                // silently.
                if (itemnames != null && itemnames.Length > 0)
                {
                    DialogResult drResult = DialogResult.None;
                    string szUsername = "..........";
                    // Only the first target is shown in the dialog, but the chosen value is later
                    // written to every target in the list.
                    szItemname = itemnames[0];
                    if (!string.IsNullOrEmpty(szItemname))
                    {
                        // Mode 2 is the send-value right. A refused or cancelled login aborts
                        // before any dialog or write.
                        if (!CheckPassword(2, ref szUsername))
                        {
                            return;
                        }

                        if (!bToggle)
                        {
                            SendValueForm f = new SendValueForm(
                                m_ConfigData, m_Res, m_CultureString);
                            // The dialog receives the current value by ref and returns the edited
                            // value in the same variable, which is what gets written on OK. It may
                            // also change the user name, so the name is read back afterwards.
                            drResult = f.ShowDialog(
                                ref value, type, LowEU, HighEU, NoDecimals, szItemname,
                                nMode, szWriteOptions, true, szUsername);
                            szUsername = f.m_Username;
                        }
                        else
                        {
                            double previousValue = Convert.ToDouble(value);
                            if (previousValue == ValueOff)
                            {
                                value = valueOn;
                            }
                            else if (previousValue == valueOn)
                            {
                                value = ValueOff;
                            }
                            else
                            {
                                // A value matching neither state snaps to the opposite of the
                                // nearer one. Example: on=1, off=0, previous 0.8 gives
                                // |1-0.8|=0.2, which is not greater than 0.8, so it is treated as
                                // on and becomes off (0).
                                if (Math.Abs(valueOn - previousValue) >
                                    Math.Abs(previousValue - ValueOff))
                                {
                                    value = valueOn;
                                }
                                else
                                {
                                    value = ValueOff;
                                }
                            }
                            // A toggle has no dialog, so it is treated as confirmed and writes
                            // straight away.
                            drResult = DialogResult.OK;
                        }
                        if (drResult == DialogResult.OK)
                        {
                            // write the item
                            string[] itemList = itemnames;
                            // Each target is written separately, so a failure on one item is
                            // reported by WriteItemValue and the loop still goes on to the next.
                            foreach (string item in itemList)
                            {
                                WriteItemValue(value, item, szUsername);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DebugInfo.AddMessageToLogFile(
                    1, "(NI-PG7) Exception: " + ex.Message);

                MessageBox.Show(ex.Message,
                    "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Returns the item names to write. With no list, or one that is not exactly an ITEMANDPID
        /// array, it returns the single default name. Otherwise it returns the listed names in
        /// order and ignores the default. Example: two entries "A" and "B" with default "X" yields
        /// {"A","B"}, while an empty array yields an empty result and DoWrite then writes nothing.
        /// </summary>
        private string[] GetWriteItemIDs(object itms, string szDefaultName)
        {
            string[] itemnames = new string[1];
            ITEMANDPID[] itms2 = new ITEMANDPID[0];
            int i = 0;
            itemnames[0] = szDefaultName;

            if (itms == null || itms.GetType() != typeof(ITEMANDPID[]))
            {
                return itemnames;
            }

            itms2 = (ITEMANDPID[])itms;
            itemnames = new string[itms2.Length];
            foreach (ITEMANDPID item in itms2)
            {
                itemnames[i] = item.ItemName;
                i++;
            }
            return itemnames;
        }


        /// <summary>
        /// Runs a figure's button function: opening another process graphic, starting an
        /// application, opening new diagram windows, or toggling the main window's menu and
        /// toolbar. Only ButtonClass figures can require a password; for every other type
        /// bPwdProtected stays false.
        /// </summary>
        private void DoButton(object o)
        {
            ButtonFunction btnmode = ButtonFunction.None;
            string szProcessGraphic = null;
            string szApplication = null;
            bool bPwdProtected = false;

            try
            {
                if (o is Line)
                {
                    Line l = o as Line;
                    btnmode = l.Action.BtnFunction;
                    szProcessGraphic = l.Action.ProcessGraphic;
                    _ = l.Action.ExternProgram;
                    szApplication = l.Action.Application;
                }
                else if (o is Square)
                {
                    Square l = o as Square;
                    btnmode = l.Action.BtnFunction;
                    szProcessGraphic = l.Action.ProcessGraphic;
                    _ = l.Action.ExternProgram;
                    szApplication = l.Action.Application;
                }
                else if (o is Circle)
                {
                    Circle l = o as Circle;
                    btnmode = l.Action.BtnFunction;
                    szProcessGraphic = l.Action.ProcessGraphic;
                    _ = l.Action.ExternProgram;
                    szApplication = l.Action.Application;
                }
                else if (o is Triangle)
                {
                    Triangle l = o as Triangle;
                    btnmode = l.Action.BtnFunction;
                    szProcessGraphic = l.Action.ProcessGraphic;
                    _ = l.Action.ExternProgram;
                    szApplication = l.Action.Application;
                }
                else if (o is Textout)
                {
                    Textout l = o as Textout;
                    btnmode = l.Action.BtnFunction;
                    szProcessGraphic = l.Action.ProcessGraphic;
                    _ = l.Action.ExternProgram;
                    szApplication = l.Action.Application;
                }
                else if (o is BarDiaClass)
                {
                    BarDiaClass l = o as BarDiaClass;
                    btnmode = l.Action.BtnFunction;
                    szProcessGraphic = l.Action.ProcessGraphic;
                    _ = l.Action.ExternProgram;
                    szApplication = l.Action.Application;
                }
                else if (o is ButtonClass)
                {
                    ButtonClass l = o as ButtonClass;
                    btnmode = l.Action.BtnFunction;
                    szProcessGraphic = l.Action.ProcessGraphic;
                    _ = l.Action.ExternProgram;
                    szApplication = l.Action.Application;
                    bPwdProtected = l.Action.PasswordProtected;
                }
                else if (o is LineDiaClass)
                {
                    LineDiaClass l = o as LineDiaClass;
                    btnmode = l.Action.BtnFunction;
                    szProcessGraphic = l.Action.ProcessGraphic;
                    _ = l.Action.ExternProgram;
                    szApplication = l.Action.Application;
                }
                else if (o is LineDia)
                {
                    LineDia l = o as LineDia;
                    btnmode = l.Action.BtnFunction;
                    szProcessGraphic = l.Action.ProcessGraphic;
                    _ = l.Action.ExternProgram;
                    szApplication = l.Action.Application;
                }
                else if (o is TableDia1Class)
                {
                    TableDia1Class l = o as TableDia1Class;
                    btnmode = l.Action.BtnFunction;
                    szProcessGraphic = l.Action.ProcessGraphic;
                    _ = l.Action.ExternProgram;
                    szApplication = l.Action.Application;
                }
                else if (o is TableDiaClass)
                {
                    TableDiaClass l = o as TableDiaClass;
                    btnmode = l.Action.BtnFunction;
                    szProcessGraphic = l.Action.ProcessGraphic;
                    _ = l.Action.ExternProgram;
                    szApplication = l.Action.Application;
                }
                else
                {
                    return;
                }

                // Stays null unless a password prompt succeeds; the value is not used afterwards
                // in this method.
                string szUsername = null;

                switch (btnmode)
                {
                    case ButtonFunction.Processgraphic:
                        // open the graphic
                        if (OpenProcessDiagram != null && !string.IsNullOrEmpty(szProcessGraphic))
                        {
                            // The host delegate reports whether the graphic was opened. This form
                            // closes only on success; otherwise a warning with the graphic name is
                            // shown and the form stays open.
                            if (OpenProcessDiagram.Invoke(szProcessGraphic))
                            {
                                this.Close();
                            }
                            else
                            {
                                MessageBox.Show(szProcessGraphic + m_Res.GetString("MSG_NOTEXIST"),
                                    m_Res.GetString("MSG_INFO"),
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                        }
                        break;
                    case ButtonFunction.Application:
                        // start another application
                        if (StartApplication != null && !string.IsNullOrEmpty(szApplication))
                        {
                            StartApplication(szApplication);
                        }
                        break;
                    case ButtonFunction.Linediagram:
                        // The diagram-opening entries only invoke their delegate when one is
                        // assigned; an unassigned delegate is silently skipped.
                        if (NewLineDiagram != null)
                        {
                            NewLineDiagram();
                        }
                        break;
                    case ButtonFunction.Historydiagram:
                        if (NewHisDiagram != null)
                        {
                            // open the history
                            NewHisDiagram();
                        }
                        break;
                    case ButtonFunction.Bardiagram:
                        if (NewBarDiagram != null)
                        {
                            NewBarDiagram();
                        }
                        break;
                    case ButtonFunction.Tablediagram:
                        if (NewTableDiagram != null)
                        {
                            NewTableDiagram();
                        }
                        break;
                    case ButtonFunction.EnDisMenu:
                        // hide or show the main menu
                        if (bPwdProtected)
                        {
                            // Mode 1 checks the configuration right. On refusal the break leaves
                            // the switch, so visibility is not changed.
                            if (!CheckPassword(1, ref szUsername))
                            {
                                break;
                            }
                        }
                        m_MainWindow.menuStrip1.Visible =
                            !m_MainWindow.menuStrip1.Visible;
                        // MainMenuStrip follows visibility so the form does not keep a hidden
                        // strip as its main menu.
                        if (m_MainWindow.menuStrip1.Visible)
                        {
                            m_MainWindow.MainMenuStrip = m_MainWindow.menuStrip1;
                        }
                        else
                        {
                            m_MainWindow.MainMenuStrip = null;
                        }
                        break;
                    case ButtonFunction.EnDisToolstrip:
                        // hide or show the toolbar
                        if (bPwdProtected)
                        {
                            if (!CheckPassword(1, ref szUsername))
                            {
                                break;
                            }
                        }
                        m_MainWindow.toolStrip1.Visible =
                            !m_MainWindow.toolStrip1.Visible;
                        break;
                    case ButtonFunction.EnDisMenToolstrip:
                        // hide or show the menu and the toolbar
                        if (bPwdProtected)
                        {
                            if (!CheckPassword(1, ref szUsername))
                            {
                                break;
                            }
                        }
                        // Menu and toolbar are flipped independently, not set to a common state.
                        // If the menu is visible and the toolbar hidden, one click swaps them.
                        m_MainWindow.menuStrip1.Visible =
                            !m_MainWindow.menuStrip1.Visible;
                        if (m_MainWindow.menuStrip1.Visible)
                        {
                            m_MainWindow.MainMenuStrip = m_MainWindow.menuStrip1;
                        }
                        else
                        {
                            m_MainWindow.MainMenuStrip = null;
                        }
                        m_MainWindow.toolStrip1.Visible =
                            !m_MainWindow.toolStrip1.Visible;
                        break;
                }
            }
            catch (Exception ex)
            {
                DebugInfo.AddMessageToLogFile(
                    1, "(NI-PG8) Exception: " + ex.Message);

                MessageBox.Show(ex.Message,
                    "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Asks for a login when the right for the given mode is configured; mode 1 is
        /// configuration and mode 2 is sending values. It returns true with a null name when no
        /// right is configured or the mode is neither 1 nor 2. It returns false only when the login
        /// dialog fails. The right is checked on CnfConfig, while the dialog receives the required
        /// level and the data from CnfData.
        /// </summary>
        private bool CheckPassword(int mode, ref string szUsername)
        {
            // The caller's name is cleared first, so a placeholder passed in never survives into
            // the write log.
            szUsername = null;
            // check whether the user is authorized to change the parameter
            if (mode == 1)
            {
                // for hide menu and toolbar
                if (m_ConfigData.CnfConfig.Config != UserRights.None)
                {
                    UserAndPasswordForm upf =
                        new UserAndPasswordForm(m_CultureString);
                    if (!upf.ShowDialog(m_ConfigData.CnfData.Config,
                        m_ConfigData.CnfData))
                    {
                        return false;
                    }
                    // The name entered in the dialog is passed back so writes can be logged with
                    // the user who made them.
                    szUsername = upf.m_Username;
                }
            }
            else if (mode == 2)
            {
                // for send value
                if (m_ConfigData.CnfConfig.SendVal != UserRights.None)
                {
                    UserAndPasswordForm upf =
                        new UserAndPasswordForm(m_CultureString);
                    if (!upf.ShowDialog(m_ConfigData.CnfData.SendVal,
                        m_ConfigData.CnfData))
                    {
                        return false;
                    }
                    szUsername = upf.m_Username;
                }
            }
            return true;
        }

        /// <summary>
        /// Writes one value to one item of m_Subscription, matched by item name. Only the first
        /// matching item is written. If no subscribed item has that name, nothing is written and no
        /// message appears. The wait cursor is reset in finally on every path.
        /// </summary>
        private void WriteItemValue(object value, string ItemID,
            string szUsername)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                for (int i = 0; i < m_Subscription.Items.Length; i++)
                {
                    if (ItemID == m_Subscription.Items[i].ItemName)
                    {
                        // The server and client handles are copied from the subscribed item so the
                        // write addresses the same item the subscription already holds.
                        Opc.Da.ItemValue[] wvalues = new Opc.Da.ItemValue[1];
                        wvalues[0] = new Opc.Da.ItemValue(ItemID);
                        wvalues[0].ClientHandle = m_Subscription.Items[i].ClientHandle;
                        wvalues[0].ItemPath = m_Subscription.Items[i].ItemName;
                        wvalues[0].ServerHandle = m_Subscription.Items[i].ServerHandle;
                        wvalues[0].Value = value;
                        Opc.IdentifiedResult[] writeResults=m_Subscription.Write(wvalues);

                        // The write counts as failed when the server returns no result or a result
                        // other than S_OK. The message then includes the result ID when one
                        // exists.
                        if (writeResults.Length < 1 || writeResults[0].ResultID != Opc.ResultID.S_OK)
                        {
                            string szError = m_Res.GetString("MSG_NOTWRITTEN");
                            if (writeResults.Length > 0)
                            {
                                szError += "( " + writeResults[0].ResultID.ToString() + " )";
                            }
                            DebugInfo.AddMessageToLogFile(
                                1, "(NI-PG10) : " + szError);
                            MessageBox.Show(szError,
                                m_Res.GetString("MSG_INFO"),
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        else
                        {
                            // A successful write is logged at level 4 with the value, the item and
                            // the user, which is null when no login was required.
                            string szInfoMsg = value.ToString() + " " +
                                m_Res.GetString("WRITTEN_TO") + " " + ItemID;
                            szInfoMsg = szInfoMsg + " " +
                                m_Res.GetString("FROM_USER") + " " + szUsername;
                            DebugInfo.AddMessageToLogFile(
                                4, szInfoMsg);
                        }
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                DebugInfo.AddMessageToLogFile(
                    1, "(NI-PG9) Exception: " + ex.Message);

                MessageBox.Show(ex.Message,
                    "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        // internal function for reading subscription
        private void DoRead()
        {
            try
            {
                Opc.Da.ItemValueResult[] values=null;
                if (m_Subscription != null)
                {
                    values = m_Subscription.Read(m_Subscription.Items);
                }
                if (values == null)
                {
                    return;
                }
                // The whole batch is queued under thisLock1, so no other code holding that lock
                // can run between the items of one read.
                lock (thisLock1)
                {
                    foreach (Opc.Da.ItemValueResult value in values)
                    {
                        // Results without a client handle cannot be matched back to an item, so
                        // they are dropped.
                        if (value.ClientHandle != null)
                        {
                            ValueQueue.Enqueue(value);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Read failures are only logged, so a failed read leaves the queue unchanged and
                // shows no dialog.
                DebugInfo.AddMessageToLogFile(
                    1, "(NI-PD19) Exception: " + ex.Message);
            }
        }
    }
}
