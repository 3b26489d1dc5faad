/*
 * Builds the OPC DA subscription behind the process diagram. It walks every figure on the form and
 * collects the item names each one reads (when a PID is positive) plus the names of its action's
 * write items, all into the single list held in selectedItems[0]. That list is used to create
 * m_Subscription and add its items, and each item the server rejects is logged and shown to the
 * user. It then asks the server for item properties: a 17-entry set when the server name contains
 * the tested string, and a 5-entry set otherwise, which ExpandToFullLayout moves into the
 * 17-position layout so one set of indices serves both. A second pass over the figures copies
 * ranges, units, decimals, access rights, data types, alarm markers and table cells into the
 * figures by item name. Finally the smallest reported scan rate may change the update rate, the
 * check timer is set from it but left disabled, an initial read runs, and OnDataChanged is
 * attached.
 */
using System;
using System.Text;
using System.Collections;
using System.Windows.Forms;
using TordeVel;
using PELRAVELProjectBase;
using System.Data;
using Opc.Da;

namespace GALMEVIA
{
    internal partial class ProcessDiagramForm : Form
    {
        /// <summary>
        /// Runs the whole set-up in one pass: collect names, create and fill the subscription, read
        /// properties, push them into the figures, then tune the rate and start listening. Any
        /// exception thrown after the null check is caught at the bottom and only logged. If it is
        /// thrown after m_Subscription is assigned, the subscription stays assigned but the
        /// DataChanged handler is never attached.
        /// </summary>
        private void InitSubscriptionForItems(Opc.Da.Server Server)
        {
            // With no server nothing is built: selectedItems and m_Subscription keep whatever an
            // earlier call left in them.
            if (Server == null) return;
            // item is reassigned for every figure and after every item added from a multi-item
            // figure. The outer declaration only lets the shared tail of the loop see whichever
            // object the branch left behind.
            Opc.ItemIdentifier item = null;
            Opc.ItemIdentifier[] writeItems = null;

            try
            {
                // The array holds exactly one list, and every read and write item of every figure
                // goes into element 0. The whole array is handed to CreateSubscription and
                // AddItemsToSubscription. A fresh array replaces any earlier one on each call.
                selectedItems = new ArrayList[1];
                selectedItems[0] = new ArrayList();

                //loop through all the elements and allocate items for subscription

                foreach (object fig in figures)
                {
                    // A new identifier is needed for each figure because the previous one may
                    // already sit in selectedItems[0]. Reusing it would rename an entry that was
                    // already added.
                    item = new Opc.ItemIdentifier();
                    item.ItemName = null;
                    item.ItemPath = null;
                    // writeItems must be cleared here. Otherwise a figure without write items
                    // would add the previous figure's write items a second time in the shared tail
                    // below.
                    writeItems = null;
                    // Only the first matching `is` test runs for a figure. If one of these figure
                    // types derives from another type tested earlier, the earlier branch handles
                    // it. Figures of types not listed here add nothing.
                    if (fig is NorlaRel.Line)
                    {
                        NorlaRel.Line line = fig as NorlaRel.Line;
                        // A PID of zero or less leaves the read name null, so no read item is
                        // added. The write items below are still collected either way.
                        if (line.ItemParam.PID > 0)
                        {
                            item.ItemName = line.ItemParam.Itemname;
                        }
                        // Write items are gathered whatever the PID is, so a figure can take part
                        // only through its action. A null or empty WriteItems array leaves
                        // writeItems null.
                        if (line.Action.WriteItems != null && line.Action.WriteItems.Length > 0)
                        {
                            int i = 0;
                            // The array has one slot per configured write item, filled in the same
                            // order. Names are copied as they are, and empty ones are filtered out
                            // later in the tail.
                            writeItems = new Opc.ItemIdentifier[line.Action.WriteItems.Length];
                            foreach (NorlaRel.ITEMANDPID pid in line.Action.WriteItems)
                            {
                                writeItems[i] = new Opc.ItemIdentifier();
                                writeItems[i].ItemPath = null;
                                writeItems[i].ItemName = pid.ItemName;
                                i++;
                            }
                        }

                    }
                    else if (fig is NorlaRel.Circle)
                    {
                        // Circle follows the same pattern as Line: one read name chosen by PID and
                        // a separate array for the action's write items.
                        NorlaRel.Circle cl = fig as NorlaRel.Circle;
                        if (cl.ItemParam.PID > 0)
                        {
                            item.ItemName = cl.ItemParam.Itemname;
                        }
                        if (cl.Action.WriteItems != null && cl.Action.WriteItems.Length > 0)
                        {
                            int i = 0;
                            writeItems = new Opc.ItemIdentifier[cl.Action.WriteItems.Length];
                            foreach (NorlaRel.ITEMANDPID pid in cl.Action.WriteItems)
                            {
                                writeItems[i] = new Opc.ItemIdentifier();
                                writeItems[i].ItemPath = null;
                                writeItems[i].ItemName = pid.ItemName;
                                i++;
                            }
                        }
                    }
                    else if (fig is NorlaRel.Square)
                    {
                        // Square uses the same single-read-item rule, so at most one read entry
                        // comes from this figure.
                        NorlaRel.Square sq = fig as NorlaRel.Square;
                        if (sq.ItemParam.PID > 0)
                        {
                            item.ItemName = sq.ItemParam.Itemname;
                        }
                        if (sq.Action.WriteItems != null && sq.Action.WriteItems.Length > 0)
                        {
                            int i = 0;
                            writeItems = new Opc.ItemIdentifier[sq.Action.WriteItems.Length];
                            foreach (NorlaRel.ITEMANDPID pid in sq.Action.WriteItems)
                            {
                                writeItems[i] = new Opc.ItemIdentifier();
                                writeItems[i].ItemPath = null;
                                writeItems[i].ItemName = pid.ItemName;
                                i++;
                            }
                        }
                    }
                    else if (fig is NorlaRel.Triangle)
                    {
                        // Triangle is collected exactly like Circle and Square. Its read item is
                        // only added in the shared tail after the type checks.
                        NorlaRel.Triangle tr = fig as NorlaRel.Triangle;
                        if (tr.ItemParam.PID > 0)
                        {
                            item.ItemName = tr.ItemParam.Itemname;
                        }
                        if (tr.Action.WriteItems != null && tr.Action.WriteItems.Length > 0)
                        {
                            int i = 0;
                            writeItems = new Opc.ItemIdentifier[tr.Action.WriteItems.Length];
                            foreach (NorlaRel.ITEMANDPID pid in tr.Action.WriteItems)
                            {
                                writeItems[i] = new Opc.ItemIdentifier();
                                writeItems[i].ItemPath = null;
                                writeItems[i].ItemName = pid.ItemName;
                                i++;
                            }
                        }
                    }
                    else if (fig is NorlaRel.Textout)
                    {
                        // Textout contributes its ItemParam name and action write items under the
                        // same rules as the shapes above.
                        NorlaRel.Textout txt = fig as NorlaRel.Textout;
                        if (txt.ItemParam.PID > 0)
                        {
                            item.ItemName = txt.ItemParam.Itemname;
                        }
                        if (txt.Action.WriteItems != null && txt.Action.WriteItems.Length > 0)
                        {
                            int i = 0;
                            writeItems = new Opc.ItemIdentifier[txt.Action.WriteItems.Length];
                            foreach (NorlaRel.ITEMANDPID pid in txt.Action.WriteItems)
                            {
                                writeItems[i] = new Opc.ItemIdentifier();
                                writeItems[i].ItemPath = null;
                                writeItems[i].ItemName = pid.ItemName;
                                i++;
                            }
                        }
                    }
                    else if (fig is NorlaRel.BarDiaClass)
                    {
                        // BarDiaClass is collected like a shape here. Its richer use of properties
                        // (alarm markers, origin) only shows up in the update pass further down.
                        NorlaRel.BarDiaClass bar = fig as NorlaRel.BarDiaClass;
                        if (bar.ItemParam.PID > 0)
                        {
                            item.ItemName = bar.ItemParam.Itemname;
                        }
                        if (bar.Action.WriteItems != null && bar.Action.WriteItems.Length > 0)
                        {
                            int i = 0;
                            writeItems = new Opc.ItemIdentifier[bar.Action.WriteItems.Length];
                            foreach (NorlaRel.ITEMANDPID pid in bar.Action.WriteItems)
                            {
                                writeItems[i] = new Opc.ItemIdentifier();
                                writeItems[i].ItemPath = null;
                                writeItems[i].ItemName = pid.ItemName;
                                i++;
                            }
                        }
                    }
                    else if (fig is NorlaRel.LineDia)
                    {
                        // Line diagrams carry many read items in two lists. Each qualifying name
                        // is added to the subscription list right away instead of waiting for the
                        // shared tail.
                        NorlaRel.LineDia line = fig as NorlaRel.LineDia;
                        foreach (NorlaRel.LineItemparam param in line.ItemParam1)
                        {
                            if (param.PID > 0)
                            {
                                // The name is set only when the PID is positive. A positive PID
                                // with an empty name leaves item holding an empty name that the
                                // next qualifying parameter overwrites.
                                item.ItemName = param.Itemname;
                                if (!String.IsNullOrEmpty(item.ItemName))
                                {
                                    // The client handle is the string hash of the name, so equal
                                    // names get equal handles. Nothing removes duplicates: a name
                                    // used by two figures is added twice with the same handle.
                                    item.ClientHandle = item.ItemName.GetHashCode();
                                    selectedItems[0].Add(item);
                                    // After an add, a new identifier takes over so the next
                                    // parameter cannot change the object already in the list. This
                                    // also means item leaves this branch with a null or empty
                                    // name.
                                    item = new Opc.ItemIdentifier();
                                    item.ItemName = null;
                                    item.ItemPath = null;

                                }
                            }
                        }
                        // The second parameter list feeds the same subscription list in the same
                        // way. The split between the two lists only matters later, when ranges are
                        // grouped per axis.
                        foreach (NorlaRel.LineItemparam param in line.ItemParam2)
                        {
                            if (param.PID > 0)
                            {
                                item.ItemName = param.Itemname;
                                if (!String.IsNullOrEmpty(item.ItemName))
                                {
                                    item.ClientHandle = item.ItemName.GetHashCode();
                                    selectedItems[0].Add(item);
                                    item = new Opc.ItemIdentifier();
                                    item.ItemName = null;
                                    item.ItemPath = null;

                                }
                            }
                        }
                        // LineDia also contributes its action's write items, handled in the tail
                        // like those of the single-item figures.
                        if (line.Action.WriteItems != null && line.Action.WriteItems.Length > 0)
                        {
                            int i = 0;
                            writeItems = new Opc.ItemIdentifier[line.Action.WriteItems.Length];
                            foreach (NorlaRel.ITEMANDPID pid in line.Action.WriteItems)
                            {
                                writeItems[i] = new Opc.ItemIdentifier();
                                writeItems[i].ItemPath = null;
                                writeItems[i].ItemName = pid.ItemName;
                                i++;
                            }
                        }
                    }
                    else if (fig is NorlaRel.LineDia2His)
                    {
                        // LineDia2His adds read items from both lists but collects no write items.
                        // writeItems stays null for this figure.
                        NorlaRel.LineDia2His line = fig as NorlaRel.LineDia2His;
                        foreach (NorlaRel.HisLineItemparam param in line.ItemParam1)
                        {
                            if (param.PID > 0)
                            {
                                item.ItemName = param.Itemname;
                                if (!String.IsNullOrEmpty(item.ItemName))
                                {
                                    item.ClientHandle = item.ItemName.GetHashCode();
                                    selectedItems[0].Add(item);
                                    item = new Opc.ItemIdentifier();
                                    item.ItemName = null;
                                    item.ItemPath = null;

                                }
                            }
                        }
                        // Second list of the LineDia2His figure, collected with the same PID and
                        // non-empty-name rules.
                        foreach (NorlaRel.HisLineItemparam param in line.ItemParam2)
                        {
                            if (param.PID > 0)
                            {
                                item.ItemName = param.Itemname;
                                if (!String.IsNullOrEmpty(item.ItemName))
                                {
                                    item.ClientHandle = item.ItemName.GetHashCode();
                                    selectedItems[0].Add(item);
                                    item = new Opc.ItemIdentifier();
                                    item.ItemName = null;
                                    item.ItemPath = null;

                                }
                            }
                        }


                    }
                    else if (fig is NorlaRel.LineDiaClass)
                    {
                        // LineDiaClass is collected exactly like LineDia: both parameter lists
                        // item by item, then the action's write items.
                        NorlaRel.LineDiaClass line = fig as NorlaRel.LineDiaClass;
                        foreach (NorlaRel.LineItemparam param in line.ItemParam1)
                        {
                            if (param.PID > 0)
                            {
                                item.ItemName = param.Itemname;
                                if (!String.IsNullOrEmpty(item.ItemName))
                                {
                                    item.ClientHandle = item.ItemName.GetHashCode();
                                    selectedItems[0].Add(item);
                                    item = new Opc.ItemIdentifier();
                                    item.ItemName = null;
                                    item.ItemPath = null;

                                }
                            }
                        }
                        foreach (NorlaRel.LineItemparam param in line.ItemParam2)
                        {
                            if (param.PID > 0)
                            {
                                item.ItemName = param.Itemname;
                                if (!String.IsNullOrEmpty(item.ItemName))
                                {
                                    item.ClientHandle = item.ItemName.GetHashCode();
                                    selectedItems[0].Add(item);
                                    item = new Opc.ItemIdentifier();
                                    item.ItemName = null;
                                    item.ItemPath = null;

                                }
                            }
                        }
                        // Write items of a LineDiaClass are added in the tail after all of its
                        // read items.
                        if (line.Action.WriteItems != null && line.Action.WriteItems.Length > 0)
                        {
                            int i = 0;
                            writeItems = new Opc.ItemIdentifier[line.Action.WriteItems.Length];
                            foreach (NorlaRel.ITEMANDPID pid in line.Action.WriteItems)
                            {
                                writeItems[i] = new Opc.ItemIdentifier();
                                writeItems[i].ItemPath = null;
                                writeItems[i].ItemName = pid.ItemName;
                                i++;
                            }
                        }
                    }
                    else if (fig is NorlaRel.LineDia1His)
                    {
                        // LineDia1His is handled like LineDia2His, with read items from both lists
                        // and no write items.
                        NorlaRel.LineDia1His line = fig as NorlaRel.LineDia1His;
                        foreach (NorlaRel.HisLineItemparam param in line.ItemParam1)
                        {
                            if (param.PID > 0)
                            {
                                item.ItemName = param.Itemname;
                                if (!String.IsNullOrEmpty(item.ItemName))
                                {
                                    item.ClientHandle = item.ItemName.GetHashCode();
                                    selectedItems[0].Add(item);
                                    item = new Opc.ItemIdentifier();
                                    item.ItemName = null;
                                    item.ItemPath = null;

                                }
                            }
                        }
                        foreach (NorlaRel.HisLineItemparam param in line.ItemParam2)
                        {
                            if (param.PID > 0)
                            {
                                item.ItemName = param.Itemname;
                                if (!String.IsNullOrEmpty(item.ItemName))
                                {
                                    item.ClientHandle = item.ItemName.GetHashCode();
                                    selectedItems[0].Add(item);
                                    item = new Opc.ItemIdentifier();
                                    item.ItemName = null;
                                    item.ItemPath = null;

                                }
                            }
                        }


                    }
                    else if (fig is NorlaRel.TableDiaClass)
                    {
                        // TableDiaClass reads one item per table entry. Entries use Pid and
                        // ItemName rather than the PID and Itemname of the line parameters.
                        NorlaRel.TableDiaClass table = fig as NorlaRel.TableDiaClass;
                        foreach (NorlaRel.ITEMANDPID param in table.Items)
                        {
                            if (param.Pid > 0)
                            {
                                item.ItemName = param.ItemName;
                                if (!String.IsNullOrEmpty(item.ItemName))
                                {
                                    item.ClientHandle = item.ItemName.GetHashCode();
                                    selectedItems[0].Add(item);
                                    item = new Opc.ItemIdentifier();
                                    item.ItemName = null;
                                    item.ItemPath = null;

                                }
                            }
                        }
                        // Write items of the table's action are collected after its read entries.
                        if (table.Action.WriteItems != null && table.Action.WriteItems.Length > 0)
                        {
                            int i = 0;
                            writeItems = new Opc.ItemIdentifier[table.Action.WriteItems.Length];
                            foreach (NorlaRel.ITEMANDPID pid in table.Action.WriteItems)
                            {
                                writeItems[i] = new Opc.ItemIdentifier();
                                writeItems[i].ItemPath = null;
                                writeItems[i].ItemName = pid.ItemName;
                                i++;
                            }
                        }
                    }
                    else if (fig is NorlaRel.TableDia1Class)
                    {
                        // TableDia1Class nests its items inside columns. Every qualifying item of
                        // every column is added, column by column, in order.
                        NorlaRel.TableDia1Class table = fig as NorlaRel.TableDia1Class;
                        foreach (NorlaRel.TABLECOLS col in table.COLS)
                        {
                            foreach (NorlaRel.ITEMANDPID param in col.Items)
                            {
                                if (param.Pid > 0)
                                {
                                    item.ItemName = param.ItemName;
                                    if (!String.IsNullOrEmpty(item.ItemName))
                                    {
                                        item.ClientHandle = item.ItemName.GetHashCode();
                                        selectedItems[0].Add(item);
                                        item = new Opc.ItemIdentifier();
                                        item.ItemName = null;
                                        item.ItemPath = null;

                                    }
                                }
                            }
                        }
                        // This table type also collects its action's write items for the shared
                        // tail.
                        if (table.Action.WriteItems != null && table.Action.WriteItems.Length > 0)
                        {
                            int i = 0;
                            writeItems = new Opc.ItemIdentifier[table.Action.WriteItems.Length];
                            foreach (NorlaRel.ITEMANDPID pid in table.Action.WriteItems)
                            {
                                writeItems[i] = new Opc.ItemIdentifier();
                                writeItems[i].ItemPath = null;
                                writeItems[i].ItemName = pid.ItemName;
                                i++;
                            }
                        }
                    }
                    else if (fig is NorlaRel.ButtonClass)
                    {
                        // ButtonClass uses the single-read-item rule, and its action write items
                        // are collected like the other shapes.
                        NorlaRel.ButtonClass btn = fig as NorlaRel.ButtonClass;
                        if (btn.ItemParam.PID > 0)
                        {
                            item.ItemName = btn.ItemParam.Itemname;
                        }
                        if (btn.Action.WriteItems != null && btn.Action.WriteItems.Length > 0)
                        {
                            int i = 0;
                            writeItems = new Opc.ItemIdentifier[btn.Action.WriteItems.Length];
                            foreach (NorlaRel.ITEMANDPID pid in btn.Action.WriteItems)
                            {
                                writeItems[i] = new Opc.ItemIdentifier();
                                writeItems[i].ItemPath = null;
                                writeItems[i].ItemName = pid.ItemName;
                                i++;
                            }
                        }
                    }
                    // For single-item figures this adds the name picked above. For multi-item
                    // figures the branches always leave item with a null or empty name, so nothing
                    // extra is added here.
                    if (item != null && !String.IsNullOrEmpty(item.ItemName))
                    {
                        item.ClientHandle = item.ItemName.GetHashCode();
                        selectedItems[0].Add(item);
                    }
                    // Each write item becomes its own subscription entry even when its name equals
                    // the figure's read item. That gives two entries with the same handle.
                    if (writeItems != null && writeItems.Length > 0)
                    {
                        foreach (Opc.ItemIdentifier wi in writeItems)
                        {
                            // Write items with a null or empty name are skipped, so a partly
                            // filled WriteItems array still contributes its named entries.
                            if (!String.IsNullOrEmpty(wi.ItemName))
                            {
                                wi.ClientHandle = wi.ItemName.GetHashCode();
                                selectedItems[0].Add(wi);
                            }
                        }
                    }
                }
                // If no figure produced any item, the method returns before creating a
                // subscription. In that case m_Subscription is not replaced and no handler is
                // attached.
                if (selectedItems == null || selectedItems[0].Count < 1) return;
                // A null result skips the whole rest of the set-up without logging anything here.
                m_Subscription = OPCUTILS.CreateSubscription(Server, 1000, selectedItems, false, null);

                if (m_Subscription != null)
                {
                    // The results are walked by index so each rejected item can be reported with
                    // its own name.
                    ItemResult[] itemResults = OPCUTILS.AddItemsToSubscription(m_Subscription, selectedItems);

                    for (int i = 0; i < itemResults.Length; i++)
                    {
                        // Only failed results are reported. Items the server accepted need no
                        // action here.
                        if (!itemResults[i].ResultID.Succeeded())
                        {
                            // The text combines the item name with the error text OPCUTILS
                            // resolves for that result ID through the subscription.
                            String txt = itemResults[i].ItemName + " : " + OPCUTILS.GetErrorText(itemResults[i].ResultID, m_Subscription);
                            DebugInfo.AddMessageToLogFile(1, txt);
                            // A modal box appears for every failed item, one after another, each
                            // blocking until dismissed. Ten bad items mean ten boxes before the
                            // rest of the set-up runs.
                            MessageBox.Show(txt, m_Res.GetString("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }

                    ItemPropertyCollection[] itemProps = null;
                    // The server name is upper-cased and searched for the string anywhere inside
                    // it, so the test ignores case and any surrounding text.
                    if (Server.Name.ToUpper().IndexOf("PELRAVEL.MSIOPCSERVER") != -1)
                    {
                        // The order of this list fixes the index of each property in every
                        // returned collection: 0 LOWEU, 1 HIGHEU, 2 and 3 LOLO flag and limit, 4
                        // and 5 LO flag and limit, 6 and 7 HI flag and limit, 8 and 9 HIHI flag
                        // and limit, 10 units, 11 decimals, 12 scan rate, 13 description, 14
                        // access rights, 15 data type, 16 scale start. Every read below uses these
                        // indices.
                        itemProps = Server.GetProperties(m_Subscription.Items,
                           new PropertyID[] {   Opc.Da.Property.LOWEU,
                                                Opc.Da.Property.HIGHEU,
                                                Opc.Da.Property.LOLOACTIVE,
                                                Opc.Da.Property.LOLOLIMIT,
                                                Opc.Da.Property.LOACTIVE,
                                                Opc.Da.Property.LOLIMIT,
                                                Opc.Da.Property.HIACTIVE,
                                                Opc.Da.Property.HILIMIT,
                                                Opc.Da.Property.HIHIACTIVE,
                                                Opc.Da.Property.HIHILIMIT,
                                                Opc.Da.Property.ENGINEERINGUINTS,
                                                Opc.Da.Property.NODECIMALS,                                                                                           
                                                Opc.Da.Property.SCANRATE,
                                                Opc.Da.Property.DESCRIPTION,
                                                Opc.Da.Property.ACCESSRIGHTS,
                                                Opc.Da.Property.DATATYPE,
                                                Opc.Da.Property.SCALESTART
                                                }, true);
                    }
                    else
                    {
                        // Only five properties are asked for here. ExpandToFullLayout later moves
                        // them to positions 0, 1, 10, 14 and 15 so the code below can use one
                        // index scheme.
                        itemProps = Server.GetProperties(m_Subscription.Items,
                            new PropertyID[] { Opc.Da.Property.LOWEU,
                                                Opc.Da.Property.HIGHEU,                                                
                                                Opc.Da.Property.ENGINEERINGUINTS,                                                                                                                           
                                                Opc.Da.Property.ACCESSRIGHTS,
                                                Opc.Da.Property.DATATYPE
                                                }, true);
                    }
                    // int.MaxValue, stored as a float, marks "no scan rate seen yet". That value
                    // fails the upper bound of the rate check near the end, so if no item reports
                    // a rate the update rate stays as it is.
                    float scanRate = int.MaxValue;
                    TordeVel.Global.CheckProperties(itemProps, m_Subscription);
                    // Only after the check are the five entries from other servers moved to their
                    // places in the full layout, so the empty places (not S_OK) are not logged.
                    itemProps = ExpandToFullLayout(itemProps);
                    // The loop is bounded by both lengths, so a property array shorter or longer
                    // than the item list cannot index past either one.
                    for (int i = 0; i < itemProps.Length && i < m_Subscription.Items.Length; i++)
                    {
                        // Only lists with a value at index 12 hold the scan rate, so the shorter
                        // list never affects scanRate. The smallest rate wins. For
                        // example, items at 2000 and 1500 give 1500.
                        if (((System.Collections.ArrayList)itemProps[i]).Count > 12 && itemProps[i][12].Value != null)
                            scanRate = (float)itemProps[i][12].Value < scanRate ?
                                (float)itemProps[i][12].Value : scanRate;
                    }
                    //Update the info
                    foreach (object fig in figures)
                    {
                        // The second pass matches figures to property collections by item name.
                        // Figure types not listed here, including both historical line diagrams,
                        // get nothing from the properties.
                        if (fig is NorlaRel.BarDiaClass)
                        {
                            NorlaRel.BarDiaClass bar = fig as NorlaRel.BarDiaClass;
                            // The returned index is used directly into itemProps. itemProps was
                            // requested for m_Subscription.Items, so an index into that array
                            // selects the matching collection. A negative or too-large index
                            // leaves the bar unchanged.
                            int j = GetPropertyListIndex(m_Subscription.Items, bar.ItemParam.Itemname);
                            if (j >= 0 && j < itemProps.Length)
                            {
                                // Each property is applied only if its result is S_OK and its
                                // value is non-null. Otherwise the bar keeps its earlier setting.
                                // Casts to double need the server to send a boxed double.
                                if (itemProps[j][0].ResultID == Opc.ResultID.S_OK && itemProps[j][0].Value != null)
                                {
                                    // The chained assignment keeps the bar's own LowEU and its
                                    // ItemParam copy equal.
                                    bar.LowEU = bar.ItemParam.LowEU = (double)itemProps[j][0].Value;
                                }
                                if (itemProps[j][1].ResultID == Opc.ResultID.S_OK && itemProps[j][1].Value != null)
                                {
                                    bar.HighEU = bar.ItemParam.HighEU = (double)itemProps[j][1].Value;
                                }
                                if (itemProps[j][10].ResultID == Opc.ResultID.S_OK && itemProps[j][10].Value != null)
                                {   
                                    bar.ItemParam.Unit = (string)itemProps[j][10].Value;
                                }
                                if (itemProps[j][11].ResultID == Opc.ResultID.S_OK && itemProps[j][11].Value != null)
                                {    
                                    // Convert.ToInt16 accepts any convertible numeric value. A
                                    // decimals value above 32767 throws an OverflowException,
                                    // which ends the set-up in the outer catch.
                                    bar.ItemParam.NoDecimals = Convert.ToInt16(itemProps[j][11].Value);
                                }
                                if (itemProps[j][14].ResultID == Opc.ResultID.S_OK && itemProps[j][14].Value != null)
                                {
                                    bar.ItemParam.AccessRights = itemProps[j][14].Value;
                                }
                                if (itemProps[j][15].ResultID == Opc.ResultID.S_OK && itemProps[j][15].Value != null)
                                {
                                    // The data type property is stored as a System.Type, which is
                                    // why a plain cast is enough.
                                    bar.ItemParam.Type = (Type)itemProps[j][15].Value;
                                }
                                if (itemProps[j][16].ResultID == Opc.ResultID.S_OK && itemProps[j][16].Value != null)
                                {
                                    // Index 16 exists with a real result only for the full
                                    // property set. For other servers it holds an expanded E_FAIL
                                    // placeholder, so Origin is left alone.
                                    bar.Origin = (double)itemProps[j][16].Value;
                                }
                                // Each alarm marker uses a flag at an even index and a limit at
                                // the next index. Only the flag's result is checked, so the limit
                                // must be a boxed double whenever the flag is true. For short-list
                                // servers the flags are placeholders and the markers never change.
                                if (itemProps[j][2].ResultID == Opc.ResultID.S_OK && itemProps[j][2].Value != null && (bool)itemProps[j][2].Value)
                                {
                                    bar.LoLoMarker = (double)itemProps[j][3].Value;
                                }
                                if (itemProps[j][4].ResultID == Opc.ResultID.S_OK && itemProps[j][4].Value != null && (bool)itemProps[j][4].Value)
                                {
                                    // LO limit at index 5 is gated by the LO flag at index 4, in
                                    // the same way as the LOLO pair.
                                    bar.LoMarker = (double)itemProps[j][5].Value;
                                }
                                if (itemProps[j][6].ResultID == Opc.ResultID.S_OK && itemProps[j][6].Value != null && (bool)itemProps[j][6].Value)
                                {
                                    // HI limit at index 7 is gated by its flag at index 6.
                                    bar.HiMarker = (double)itemProps[j][7].Value;
                                }
                                if (itemProps[j][8].ResultID == Opc.ResultID.S_OK && itemProps[j][8].Value != null && (bool)itemProps[j][8].Value)
                                {
                                    // HIHI limit at index 9 is gated by its flag at index 8.
                                    bar.HiHiMarker = (double)itemProps[j][9].Value;
                                }
                                // The axis label depends only on ShowName, but it is set only when
                                // the bar's item was found among the subscribed items.
                                if (bar.ItemParam.ShowName)
                                {
                                    bar.YAxisText = bar.ItemParam.Itemname;
                                }
                                else
                                {
                                    bar.YAxisText = "";
                                }
                            }

                        }
                        else if (fig is NorlaRel.Line)
                        {
                            // Plain shapes receive six properties into their ItemParam: low and
                            // high range, unit, decimals, access rights and type. They get no
                            // markers and no origin.
                            NorlaRel.Line ln = fig as NorlaRel.Line;
                            int j = GetPropertyListIndex(m_Subscription.Items, ln.ItemParam.Itemname);
                            if (j >= 0 && j < itemProps.Length)
                            {
                                if (itemProps[j][0].ResultID == Opc.ResultID.S_OK && itemProps[j][0].Value != null)
                                {
                                    // Unlike the bar, the line keeps the range only in its
                                    // ItemParam, with no separate figure-level field.
                                    ln.ItemParam.LowEU = (double)itemProps[j][0].Value;
                                }
                                if (itemProps[j][1].ResultID == Opc.ResultID.S_OK && itemProps[j][1].Value != null)
                                {
                                    ln.ItemParam.HighEU = (double)itemProps[j][1].Value;
                                }
                                if (itemProps[j][10].ResultID == Opc.ResultID.S_OK && itemProps[j][10].Value != null)
                                {
                                    ln.ItemParam.Unit = (string)itemProps[j][10].Value;
                                }
                                if (itemProps[j][11].ResultID == Opc.ResultID.S_OK && itemProps[j][11].Value != null)
                                {
                                    ln.ItemParam.NoDecimals = Convert.ToInt16(itemProps[j][11].Value);
                                }
                                if (itemProps[j][14].ResultID == Opc.ResultID.S_OK && itemProps[j][14].Value != null)
                                {
                                    ln.ItemParam.AccessRights = itemProps[j][14].Value;
                                }
                                if (itemProps[j][15].ResultID == Opc.ResultID.S_OK && itemProps[j][15].Value != null)
                                {
                                    ln.ItemParam.Type = (Type)itemProps[j][15].Value;
                                }
                            }
                        }
                        else if (fig is NorlaRel.Circle)
                        {
                            // Circle is updated with the same six properties and the same
                            // S_OK-and-non-null rule as Line.
                            NorlaRel.Circle cl = fig as NorlaRel.Circle;
                            int j = GetPropertyListIndex(m_Subscription.Items, cl.ItemParam.Itemname);
                            if (j >= 0 && j < itemProps.Length)
                            {
                                if (itemProps[j][0].ResultID == Opc.ResultID.S_OK && itemProps[j][0].Value != null)
                                {
                                    cl.ItemParam.LowEU = (double)itemProps[j][0].Value;
                                }
                                if (itemProps[j][1].ResultID == Opc.ResultID.S_OK && itemProps[j][1].Value != null)
                                {
                                    cl.ItemParam.HighEU = (double)itemProps[j][1].Value;
                                }
                                if (itemProps[j][10].ResultID == Opc.ResultID.S_OK && itemProps[j][10].Value != null)
                                {
                                    cl.ItemParam.Unit = (string)itemProps[j][10].Value;
                                }
                                if (itemProps[j][11].ResultID == Opc.ResultID.S_OK && itemProps[j][11].Value != null)
                                {
                                    cl.ItemParam.NoDecimals = Convert.ToInt16(itemProps[j][11].Value);
                                }
                                if (itemProps[j][14].ResultID == Opc.ResultID.S_OK && itemProps[j][14].Value != null)
                                {
                                    cl.ItemParam.AccessRights = itemProps[j][14].Value;
                                }
                                if (itemProps[j][15].ResultID == Opc.ResultID.S_OK && itemProps[j][15].Value != null)
                                {
                                    cl.ItemParam.Type = (Type)itemProps[j][15].Value;
                                }
                            }
                        }
                        else if (fig is NorlaRel.Square)
                        {
                            // Square takes the same six properties. If its item name is not
                            // subscribed, j is out of range and nothing changes.
                            NorlaRel.Square sq = fig as NorlaRel.Square;
                            int j = GetPropertyListIndex(m_Subscription.Items, sq.ItemParam.Itemname);
                            if (j >= 0 && j < itemProps.Length)
                            {
                                if (itemProps[j][0].ResultID == Opc.ResultID.S_OK && itemProps[j][0].Value != null)
                                {
                                    sq.ItemParam.LowEU = (double)itemProps[j][0].Value;
                                }
                                if (itemProps[j][1].ResultID == Opc.ResultID.S_OK && itemProps[j][1].Value != null)
                                {
                                    sq.ItemParam.HighEU = (double)itemProps[j][1].Value;
                                }
                                if (itemProps[j][10].ResultID == Opc.ResultID.S_OK && itemProps[j][10].Value != null)
                                {
                                    sq.ItemParam.Unit = (string)itemProps[j][10].Value;
                                }
                                if (itemProps[j][11].ResultID == Opc.ResultID.S_OK && itemProps[j][11].Value != null)
                                {
                                    sq.ItemParam.NoDecimals = Convert.ToInt16(itemProps[j][11].Value);
                                }
                                if (itemProps[j][14].ResultID == Opc.ResultID.S_OK && itemProps[j][14].Value != null)
                                {
                                    sq.ItemParam.AccessRights = itemProps[j][14].Value;
                                }
                                if (itemProps[j][15].ResultID == Opc.ResultID.S_OK && itemProps[j][15].Value != null)
                                {
                                    sq.ItemParam.Type = (Type)itemProps[j][15].Value;
                                }
                            }
                        }
                        else if (fig is NorlaRel.Triangle)
                        {
                            // Triangle update, identical to the other plain shapes.
                            NorlaRel.Triangle tr = fig as NorlaRel.Triangle;
                            int j = GetPropertyListIndex(m_Subscription.Items, tr.ItemParam.Itemname);
                            if (j >= 0 && j < itemProps.Length)
                            {
                                if (itemProps[j][0].ResultID == Opc.ResultID.S_OK && itemProps[j][0].Value != null)
                                {
                                    tr.ItemParam.LowEU = (double)itemProps[j][0].Value;
                                }
                                if (itemProps[j][1].ResultID == Opc.ResultID.S_OK && itemProps[j][1].Value != null)
                                {
                                    tr.ItemParam.HighEU = (double)itemProps[j][1].Value;
                                }
                                if (itemProps[j][10].ResultID == Opc.ResultID.S_OK && itemProps[j][10].Value != null)
                                {
                                    tr.ItemParam.Unit = (string)itemProps[j][10].Value;
                                }
                                if (itemProps[j][11].ResultID == Opc.ResultID.S_OK && itemProps[j][11].Value != null)
                                {
                                    tr.ItemParam.NoDecimals = Convert.ToInt16(itemProps[j][11].Value);
                                }
                                if (itemProps[j][14].ResultID == Opc.ResultID.S_OK && itemProps[j][14].Value != null)
                                {
                                    tr.ItemParam.AccessRights = itemProps[j][14].Value;
                                }
                                if (itemProps[j][15].ResultID == Opc.ResultID.S_OK && itemProps[j][15].Value != null)
                                {
                                    tr.ItemParam.Type = (Type)itemProps[j][15].Value;
                                }
                            }
                        }
                        else if (fig is NorlaRel.Textout)
                        {
                            // Textout update. Unit and decimals stored here presumably shape how
                            // its value text is shown elsewhere, but only the storing happens in
                            // this method.
                            NorlaRel.Textout txt = fig as NorlaRel.Textout;
                            int j = GetPropertyListIndex(m_Subscription.Items, txt.ItemParam.Itemname);
                            if (j >= 0 && j < itemProps.Length)
                            {
                                if (itemProps[j][0].ResultID == Opc.ResultID.S_OK && itemProps[j][0].Value != null)
                                {
                                    txt.ItemParam.LowEU = (double)itemProps[j][0].Value;
                                }
                                if (itemProps[j][1].ResultID == Opc.ResultID.S_OK && itemProps[j][1].Value != null)
                                {
                                    txt.ItemParam.HighEU = (double)itemProps[j][1].Value;
                                }
                                if (itemProps[j][10].ResultID == Opc.ResultID.S_OK && itemProps[j][10].Value != null)
                                {
                                    txt.ItemParam.Unit = (string)itemProps[j][10].Value;
                                }
                                if (itemProps[j][11].ResultID == Opc.ResultID.S_OK && itemProps[j][11].Value != null)
                                {
                                    txt.ItemParam.NoDecimals = Convert.ToInt16(itemProps[j][11].Value);
                                }
                                if (itemProps[j][14].ResultID == Opc.ResultID.S_OK && itemProps[j][14].Value != null)
                                {
                                    txt.ItemParam.AccessRights = itemProps[j][14].Value;
                                }
                                if (itemProps[j][15].ResultID == Opc.ResultID.S_OK && itemProps[j][15].Value != null)
                                {
                                    txt.ItemParam.Type = (Type)itemProps[j][15].Value;
                                }
                            }
                        }
                        else if (fig is NorlaRel.ButtonClass)
                        {
                            // Button update with the same six properties. The access rights value
                            // is stored as the raw object the server returned.
                            NorlaRel.ButtonClass btn = fig as NorlaRel.ButtonClass;
                            int j = GetPropertyListIndex(m_Subscription.Items, btn.ItemParam.Itemname);
                            if (j >= 0 && j < itemProps.Length)
                            {
                                if (itemProps[j][0].ResultID == Opc.ResultID.S_OK && itemProps[j][0].Value != null)
                                {
                                    btn.ItemParam.LowEU = (double)itemProps[j][0].Value;
                                }
                                if (itemProps[j][1].ResultID == Opc.ResultID.S_OK && itemProps[j][1].Value != null)
                                {
                                    btn.ItemParam.HighEU = (double)itemProps[j][1].Value;
                                }
                                if (itemProps[j][10].ResultID == Opc.ResultID.S_OK && itemProps[j][10].Value != null)
                                {
                                    btn.ItemParam.Unit = (string)itemProps[j][10].Value;
                                }
                                if (itemProps[j][11].ResultID == Opc.ResultID.S_OK && itemProps[j][11].Value != null)
                                {
                                    btn.ItemParam.NoDecimals = Convert.ToInt16(itemProps[j][11].Value);
                                }
                                if (itemProps[j][14].ResultID == Opc.ResultID.S_OK && itemProps[j][14].Value != null)
                                {
                                    btn.ItemParam.AccessRights = itemProps[j][14].Value;
                                }
                                if (itemProps[j][15].ResultID == Opc.ResultID.S_OK && itemProps[j][15].Value != null)
                                {
                                    btn.ItemParam.Type = (Type)itemProps[j][15].Value;
                                }
                            }

                        }
                        else if (fig is NorlaRel.TableDiaClass)
                        {
                            // For this table, properties go both into cells of TableChart and into
                            // the single shared ItemParam.
                            NorlaRel.TableDiaClass table = fig as NorlaRel.TableDiaClass;
                            // i is the table row, and it advances once per table entry whether or
                            // not that entry's item was found. This keeps each row tied to its
                            // entry's position.
                            int i = 0;
                            foreach (NorlaRel.ITEMANDPID param in table.Items)
                            {
                                // Incrementing before use puts the first entry in row 1. Row 0 is
                                // never written by this loop.
                                i++;
                                int j = GetPropertyListIndex(m_Subscription.Items, param.ItemName);
                                if (j >= 0 && j < itemProps.Length)
                                {
                                    // k counts the visible columns in the fixed order name,
                                    // description, value, unit. Every enabled column moves k on by
                                    // one, even when nothing is written into it here.
                                    int k = 0;
                                    if (table.ItemParam.ShowName)
                                    {
                                        // The name column is only counted, not filled here.
                                        k++;
                                    }
                                    if (table.ItemParam.ShowDESCRIPTION)
                                    {
                                        // Example: with ShowName off and description, value and
                                        // unit all on, the description goes to column 0, the value
                                        // column is counted at 1, and the unit lands in column 2.
                                        // With all four on, they land in columns 1 and 3.
                                        if (itemProps[j][13].ResultID == Opc.ResultID.S_OK && itemProps[j][13].Value != null)
                                        {
                                            // A failed or null description leaves the cell
                                            // unchanged, but k still moves on below, so later
                                            // columns stay in place.
                                            table.TableChart[i, k] = itemProps[j][13].Value;
                                        }
                                        k++;
                                    }
                                    if (table.ItemParam.ShowValue)
                                    {
                                        // The value column is counted but left empty. Only
                                        // descriptive properties are written during set-up.
                                        k++;
                                    }
                                    if (table.ItemParam.ShowUnit)
                                    {
                                        if (itemProps[j][10].ResultID == Opc.ResultID.S_OK && itemProps[j][10].Value != null)
                                        {
                                            table.TableChart[i, k] = itemProps[j][10].Value;
                                            // The unit is also written to the table's shared
                                            // ItemParam, so after the loop it holds the unit of
                                            // the last entry that reported one.
                                            table.ItemParam.Unit = (string)itemProps[j][10].Value;
                                        }
                                        k++;
                                    }
                                    // Decimals, access rights and type also go into the one shared
                                    // ItemParam. The last entry with a valid value for each
                                    // property decides it for the whole table.
                                    if (itemProps[j][11].ResultID == Opc.ResultID.S_OK && itemProps[j][11].Value != null)
                                    {
                                        table.ItemParam.NoDecimals = Convert.ToInt16(itemProps[j][11].Value);
                                    }
                                    if (itemProps[j][14].ResultID == Opc.ResultID.S_OK && itemProps[j][14].Value != null)
                                    {
                                        table.ItemParam.AccessRights = itemProps[j][14].Value;
                                    }
                                    if (itemProps[j][15].ResultID == Opc.ResultID.S_OK && itemProps[j][15].Value != null)
                                    {
                                        table.ItemParam.Type = (Type)itemProps[j][15].Value;
                                    }
                                }
                            }
                        }
                        else if (fig is NorlaRel.TableDia1Class)
                        {
                            // For the column-based table, only the shared ItemParam is updated. No
                            // cells are written.
                            NorlaRel.TableDia1Class table = fig as NorlaRel.TableDia1Class;
                            int i = 0;
                            foreach (NorlaRel.TABLECOLS col in table.COLS)
                            {
                                // i counts columns here but is not used inside this loop.
                                i++;
                                foreach (NorlaRel.ITEMANDPID param in col.Items)
                                {
                                    int j = GetPropertyListIndex(m_Subscription.Items, param.ItemName);
                                    if (j >= 0 && j < itemProps.Length)
                                    {
                                        // The unit is copied only when the table shows units. The
                                        // last item in the last column with a valid unit wins.
                                        if (table.ItemParam.ShowUnit)
                                        {
                                            if (itemProps[j][10].ResultID == Opc.ResultID.S_OK && itemProps[j][10].Value != null)
                                            {
                                                table.ItemParam.Unit = (string)itemProps[j][10].Value;
                                            }
                                        }
                                        // Decimals, access rights and type are taken from every
                                        // matched item in every column, so the last valid one
                                        // overwrites the rest.
                                        if (itemProps[j][11].ResultID == Opc.ResultID.S_OK && itemProps[j][11].Value != null)
                                        {
                                            table.ItemParam.NoDecimals = Convert.ToInt16(itemProps[j][11].Value);
                                        }
                                        if (itemProps[j][14].ResultID == Opc.ResultID.S_OK && itemProps[j][14].Value != null)
                                        {
                                            table.ItemParam.AccessRights = itemProps[j][14].Value;
                                        }
                                        if (itemProps[j][15].ResultID == Opc.ResultID.S_OK && itemProps[j][15].Value != null)
                                        {
                                            table.ItemParam.Type = (Type)itemProps[j][15].Value;
                                        }
                                    }
                                }
                            }
                        }
                        else if (fig is NorlaRel.LineDiaClass)
                        {
                            // The line diagram's axis ranges span all items on that axis: the
                            // lowest LowEU and the highest HighEU among the items of each
                            // parameter list.
                            NorlaRel.LineDiaClass dia = fig as NorlaRel.LineDiaClass;
                            // The extreme starting values let the first reported value always win
                            // Math.Min or Math.Max. If they are still unchanged afterwards, no
                            // item on that axis reported that bound.
                            double lowEU = double.MaxValue;
                            double HighEU = double.MinValue;
                            foreach (NorlaRel.LineItemparam param in dia.ItemParam1)
                            {
                                int j = GetPropertyListIndex(m_Subscription.Items, param.Itemname);
                                if (j >= 0 && j < itemProps.Length)
                                {
                                    if (itemProps[j][0].ResultID == Opc.ResultID.S_OK && itemProps[j][0].Value != null)
                                    {
                                        // Example: items reporting LowEU 0 and -10 and HighEU 100
                                        // and 50 give an axis of -10 to 100.
                                        lowEU = Math.Min(lowEU, (double)itemProps[j][0].Value);
                                    }
                                    if (itemProps[j][1].ResultID == Opc.ResultID.S_OK && itemProps[j][1].Value != null)
                                    {
                                        HighEU = Math.Max(HighEU, (double)itemProps[j][1].Value);
                                    }
                                    if (itemProps[j][10].ResultID == Opc.ResultID.S_OK && itemProps[j][10].Value != null)
                                    {
                                        // Unit, decimals, access rights and type are stored on
                                        // each parameter, not on the diagram, so every curve keeps
                                        // its own.
                                        param.Unit = (string)itemProps[j][10].Value;
                                    }
                                    if (itemProps[j][11].ResultID == Opc.ResultID.S_OK && itemProps[j][11].Value != null)
                                    {
                                        param.NoDecimals = Convert.ToInt16(itemProps[j][11].Value);
                                    }
                                    if (itemProps[j][14].ResultID == Opc.ResultID.S_OK && itemProps[j][14].Value != null)
                                    {
                                        param.AccessRights = itemProps[j][14].Value;
                                    }
                                    if (itemProps[j][15].ResultID == Opc.ResultID.S_OK && itemProps[j][15].Value != null)
                                    {
                                        param.Type = (Type)itemProps[j][15].Value;
                                    }
                                }
                            }
                            // The axis is changed only if at least one item reported that bound.
                            // Otherwise the configured value stays.
                            if (lowEU != double.MaxValue) dia.LowEU = lowEU;
                            if (HighEU != double.MinValue) dia.HighEU = HighEU;
                            // The bounds are reset so the second parameter list forms its own
                            // range for the second axis, independent of the first.
                            lowEU = double.MaxValue;
                            HighEU = double.MinValue;
                            foreach (NorlaRel.LineItemparam param in dia.ItemParam2)
                            {
                                int j = GetPropertyListIndex(m_Subscription.Items, param.Itemname);
                                if (j >= 0 && j < itemProps.Length)
                                {
                                    if (itemProps[j][0].ResultID == Opc.ResultID.S_OK && itemProps[j][0].Value != null)
                                    {
                                        lowEU = Math.Min(lowEU, (double)itemProps[j][0].Value);
                                    }
                                    if (itemProps[j][1].ResultID == Opc.ResultID.S_OK && itemProps[j][1].Value != null)
                                    {
                                        HighEU = Math.Max(HighEU, (double)itemProps[j][1].Value);
                                    }
                                    if (itemProps[j][10].ResultID == Opc.ResultID.S_OK && itemProps[j][10].Value != null)
                                    {
                                        param.Unit = (string)itemProps[j][10].Value;
                                    }
                                    if (itemProps[j][11].ResultID == Opc.ResultID.S_OK && itemProps[j][11].Value != null)
                                    {
                                        param.NoDecimals = Convert.ToInt16(itemProps[j][11].Value);
                                    }
                                    if (itemProps[j][14].ResultID == Opc.ResultID.S_OK && itemProps[j][14].Value != null)
                                    {
                                        param.AccessRights = itemProps[j][14].Value;
                                    }
                                    if (itemProps[j][15].ResultID == Opc.ResultID.S_OK && itemProps[j][15].Value != null)
                                    {
                                        param.Type = (Type)itemProps[j][15].Value;
                                    }
                                }
                            }
                            // The second list's range goes to LowEU2 and HighEU2, each set only if
                            // reported.
                            if (lowEU != double.MaxValue) dia.LowEU2 = lowEU;
                            if (HighEU != double.MinValue) dia.HighEU2 = HighEU;
                        }
                        else if (fig is NorlaRel.LineDia)
                        {
                            // LineDia is updated exactly like LineDiaClass. It is tested after
                            // LineDiaClass, so if one derives from the other, the earlier test
                            // takes the figure.
                            NorlaRel.LineDia dia = fig as NorlaRel.LineDia;
                            double lowEU = double.MaxValue;
                            double HighEU = double.MinValue;
                            foreach (NorlaRel.LineItemparam param in dia.ItemParam1)
                            {
                                int j = GetPropertyListIndex(m_Subscription.Items, param.Itemname);
                                if (j >= 0 && j < itemProps.Length)
                                {
                                    if (itemProps[j][0].ResultID == Opc.ResultID.S_OK && itemProps[j][0].Value != null)
                                    {
                                        lowEU = Math.Min(lowEU,(double)itemProps[j][0].Value);
                                    }
                                    if (itemProps[j][1].ResultID == Opc.ResultID.S_OK && itemProps[j][1].Value != null)
                                    {
                                        HighEU = Math.Max(HighEU,(double)itemProps[j][1].Value);
                                    }
                                    if (itemProps[j][10].ResultID == Opc.ResultID.S_OK && itemProps[j][10].Value != null)
                                    {
                                        param.Unit = (string)itemProps[j][10].Value;
                                    }
                                    if (itemProps[j][11].ResultID == Opc.ResultID.S_OK && itemProps[j][11].Value != null)
                                    {
                                        param.NoDecimals = Convert.ToInt16(itemProps[j][11].Value);
                                    }
                                    if (itemProps[j][14].ResultID == Opc.ResultID.S_OK && itemProps[j][14].Value != null)
                                    {
                                        param.AccessRights = itemProps[j][14].Value;
                                    }
                                    if (itemProps[j][15].ResultID == Opc.ResultID.S_OK && itemProps[j][15].Value != null)
                                    {
                                        param.Type = (Type)itemProps[j][15].Value;
                                    }
                                }
                            }
                            // First axis range, applied only when at least one item in ItemParam1
                            // reported a bound.
                            if(lowEU !=double.MaxValue)dia.LowEU = lowEU;
                            if(HighEU != double.MinValue)dia.HighEU = HighEU;
                            // The bounds are reset so ItemParam2 does not inherit the first axis's
                            // extremes.
                            lowEU = double.MaxValue;
                            HighEU = double.MinValue;
                            foreach (NorlaRel.LineItemparam param in dia.ItemParam2)
                            {
                                int j = GetPropertyListIndex(m_Subscription.Items, param.Itemname);
                                if (j >= 0 && j < itemProps.Length)
                                {
                                    if (itemProps[j][0].ResultID == Opc.ResultID.S_OK && itemProps[j][0].Value != null)
                                    {
                                        lowEU = Math.Min(lowEU, (double)itemProps[j][0].Value);
                                    }
                                    if (itemProps[j][1].ResultID == Opc.ResultID.S_OK && itemProps[j][1].Value != null)
                                    {
                                        HighEU = Math.Max(HighEU, (double)itemProps[j][1].Value);
                                    }
                                    if (itemProps[j][10].ResultID == Opc.ResultID.S_OK && itemProps[j][10].Value != null)
                                    {
                                        param.Unit = (string)itemProps[j][10].Value;
                                    }
                                    if (itemProps[j][11].ResultID == Opc.ResultID.S_OK && itemProps[j][11].Value != null)
                                    {
                                        param.NoDecimals = Convert.ToInt16(itemProps[j][11].Value);
                                    }
                                    if (itemProps[j][14].ResultID == Opc.ResultID.S_OK && itemProps[j][14].Value != null)
                                    {
                                        param.AccessRights = itemProps[j][14].Value;
                                    }
                                    if (itemProps[j][15].ResultID == Opc.ResultID.S_OK && itemProps[j][15].Value != null)
                                    {
                                        param.Type = (Type)itemProps[j][15].Value;
                                    }
                                }
                            }
                            // Second axis range from ItemParam2, kept unchanged if none of its
                            // items reported.
                            if (lowEU != double.MaxValue) dia.LowEU2 = lowEU;
                            if (HighEU != double.MinValue) dia.HighEU2 = HighEU;
                        }
                    }
                    //Scan Rate

                    Opc.Da.SubscriptionState state = m_Subscription.State;
                    // The rate changes only for a reported minimum of at least 1000 that differs
                    // from the current rate. Example: minimum 1500 with a current rate of 1000
                    // sets 1500. A minimum of 500 is ignored, and no report at all keeps the rate.
                    if (scanRate >= 1000 && scanRate < int.MaxValue && scanRate != state.UpdateRate)
                    {
                        // Only UpdateRate is changed in the local copy. The mask passed to
                        // ModifyState tells the server to apply just that field.
                        state.UpdateRate = Convert.ToInt32(scanRate);
                        // The returned state replaces the local one, so the rate the server
                        // actually accepted is what gets used below.
                        state = m_Subscription.ModifyState((int)Opc.Da.StateMask.UpdateRate, state);
                    }

                    // UpdateRate mirrors the subscription's rate, whether it was changed above or
                    // not.
                    UpdateRate = state.UpdateRate;
                    // Both the OPC update rate and the Windows Forms timer interval are in
                    // milliseconds, so the value carries over directly.
                    CheckTimer.Interval = UpdateRate;
                    // The timer is only configured here. It stays off after set-up.
                    CheckTimer.Enabled = false;
                    // The initial read runs before the change handler is attached.
                    DoRead();
                    // The handler goes on the subscription created in this call. A later call
                    // creates a new subscription and attaches the handler to that one.
                    m_Subscription.DataChanged += new Opc.Da.DataChangedEventHandler(OnDataChanged);
                }
            }
            catch (Exception e)
            {
                // Every failure in the set-up, including failed casts and conversions, ends up
                // here as one log line with the exception message. The method then returns
                // normally.
                DebugInfo.AddMessageToLogFile(1, "PG: InitSubscription: "  + e.Message);
            }
       }

        /// <summary>
        /// Places the five entries asked for from other servers at their positions in the full
        /// property layout. The remaining positions get entries with a failed result.
        /// </summary>
        private static ItemPropertyCollection[] ExpandToFullLayout(ItemPropertyCollection[] props)
        {
            // A null array is passed through unchanged. The loop below in turn skips null entries.
            if (props == null) return props;
            // Position k of a short list goes to slots[k]. These are the indices of LOWEU, HIGHEU,
            // units, access rights and data type in the full layout, in the order the short
            // request asks for them.
            int[] slots = { 0, 1, 10, 14, 15 };
            // 17 matches the number of properties in the full request, so the largest index read
            // in the update pass (16) exists.
            const int fullCount = 17;
            // The array is rewritten in place, entry by entry. The caller gets the same array
            // object back.
            for (int n = 0; n < props.Length; n++)
            {
                ItemPropertyCollection src = props[n];
                // Only collections with exactly five entries are expanded. Full 17-entry lists and
                // any other sizes are left as they are.
                if (src == null || src.Count != slots.Length) continue;
                // A new collection is built rather than inserting into the old one, so the five
                // source entries can be placed by index into a list that already has every
                // position.
                ItemPropertyCollection full = new ItemPropertyCollection();
                full.ItemName = src.ItemName;
                full.ItemPath = src.ItemPath;
                // The item name, path and overall result are carried over so the expanded
                // collection still identifies the same item and its outcome.
                full.ResultID = src.ResultID;
                // Every position starts as an E_FAIL entry with no value. The S_OK checks in the
                // update pass then skip properties this server never supplied.
                for (int k = 0; k < fullCount; k++)
                {
                    ItemProperty p = new ItemProperty();
                    // E_FAIL is set so that no code testing for S_OK treats a placeholder as real
                    // data.
                    p.ResultID = Opc.ResultID.E_FAIL;
                    full.Add(p);
                }
                // Example: the third source entry, units, moves to position 10, and the fourth,
                // access rights, moves to position 14.
                for (int k = 0; k < slots.Length; k++)
                {
                    // Source entries are placed by reference into their slots, with results and
                    // values unchanged, overwriting the placeholders there.
                    full[slots[k]] = src[k];
                }
                // The expanded collection takes the source's place in the array, so later indexing
                // by item position still lines up with m_Subscription.Items.
                props[n] = full;
            }
            // The same array is returned, now holding expanded collections for every five-entry
            // list.
            return props;
        }

    }
}
