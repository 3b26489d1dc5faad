/*
 * Shows the logged messages of the last day in a three-column grid of time, status and text,
 * newest first. ShowDialog(short) fetches the message lines, splits each by its bracket markers
 * into grid rows, sizes and sorts the grid, then opens the form. Inside an MDI parent the form
 * opens modeless and the Load handler maximizes it to the parent's client area; otherwise it opens
 * modally.
 */
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using C1.Win.C1FlexGrid.Util;

namespace GALMEVIA
{
    internal partial class MessageListForm : System.Windows.Forms.Form
    {
        private TordeVel.PELRAVELResources m_Res;
        private string m_CultureString = "de";

        internal MessageListForm(TordeVel.PELRAVELResources res, string szCulture)
        {
            InitializeComponent();
            m_CultureString = szCulture;
            m_Res = res;
        }

        internal void ShowDialog(short MessageType)
        {
            // The read-back window is one day, so only messages newer than now minus 24 hours are
            // requested.
            System.TimeSpan ReadBackTime = new System.TimeSpan(1, 0, 0, 0);
            System.DateTime WarnFromDate = System.DateTime.Now.Subtract(ReadBackTime);

            System.Collections.ArrayList MessageList = TordeVel.DebugInfo.GetLastMessagesFromMessageFile(WarnFromDate, MessageType, true);
            if (MessageList != null && MessageList.Count > 0)
            {
                // Row 0 holds the column captions, so data rows start at 1 and one extra row is
                // needed.
                C1FG1.Rows.Count = MessageList.Count + 1;
                int r = 1;
                string t = null;
                int i = -1;
                foreach (string str in MessageList)
                {
                    // Example: "A[ T ] [W] text" gives t = "T ] [W] text", then column 0 = "T" and
                    // t = " [W] text", then t = "W] text" and column 1 = "W", then column 2 =
                    // "text". Only the first character after "[" is kept as the status.
                    i = str.IndexOf("[ ");
                    if (i != -1)
                        t = str.Substring(i + 2);
                    i = t.IndexOf(" ]");
                    if (i != -1)
                    {
                        C1FG1[r, 0] = t.Substring(0, i);
                        t = t.Substring(i + 2);
                    }

                    i = t.IndexOf("[");
                    if (i != -1)
                    {
                        t = t.Substring(i + 1);
                        C1FG1[r, 1] = t.Substring(0, 1);
                    }

                    i = t.IndexOf("] ");
                    if (i != -1)
                        t = t.Substring(i + 2);

                    C1FG1[r, 2] = t;

                    r++;
                }
            }
            else
                C1FG1.Rows.Count = 2;
            C1FG1.AutoSizeCols();
            C1FG1.Sort(SortFlags.Descending, 0);
            C1FG1.TopRow = 0;

            if (this.MdiParent != null)
                this.Show();
            else
                this.ShowDialog();
        }

        private void MessageListForm_Load(object sender, System.EventArgs e)
        {
            if (this.MdiParent != null)
            {
                this.MaximizedBounds = this.MdiParent.ClientRectangle;
                this.WindowState = FormWindowState.Maximized;
            }
        }

        private void C1FG1_AfterSort(object sender, C1.Win.C1FlexGrid.SortColEventArgs e)
        {
            // Every sort scrolls back to the first row, so the top entries stay visible.
            C1FG1.TopRow = 0;
        }
    }
}
