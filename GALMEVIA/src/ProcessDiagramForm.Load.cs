/*
 * Sets up the form when it loads, forwards mouse events from text-input controls to the picture
 * box handlers, and restarts history output for historical line diagrams. On load, the form
 * maximizes inside the MDI parent's client area, shrinks and disables the first split panel, then
 * lays out the content. InitHisDiagrams walks the figures collection and has each history diagram
 * reload its last time range from the given OPC server, using the form's shared resources,
 * culture, configuration and PIDs.
 */
using System;

using System.Windows.Forms;
using C1.Win.C1Chart;
using C1.Win.C1FlexGrid;

using Opc.Da;

using TordeVel;

using PELRAVELLineDia1 = NorlaRel.LineDia;

using PELRAVELLineDia1His = NorlaRel.LineDia1His;

using PELRAVELTextInput = NorlaRel.TextInput;
using PELRAVELLineDia2 = NorlaRel.LineDiaClass;
using PELRAVELLineDia2His = NorlaRel.LineDia2His;

using PELRAVELProcessDiaTemplate1 = GALMEVIA.ProcessDiagramForm;

using SplitContainerNs = System.Windows.Forms.SplitContainer;
using PageTrackButtonNs = System.Windows.Forms.ToolStripLabel;

namespace GALMEVIA
{
    internal partial class ProcessDiagramForm : System.Windows.Forms.Form
    {
        #region MSIEVENTPROCESSOR

        /// <summary>
        /// Only click and move are attached; the down and up handlers below are empty and are not
        /// subscribed here.
        /// </summary>
        private void SetButtonEvents(PELRAVELTextInput btn)
        {
            btn.MouseClickEvent += new PELRAVELTextInput.MouseClick(BarDia_MouseClickEvent);
            btn.MouseMoveEvent += new PELRAVELTextInput.MouseMove(BarDia_MouseMoveEvent);
        }

        /// <summary>
        /// Clicks on a text-input control are handled as clicks on the diagram surface, with the
        /// control passed on as sender.
        /// </summary>
        private void BarDia_MouseClickEvent(object sender, MouseEventArgs e)
        {
            pictureBox1_MouseClick(sender, e);
        }

        private void BarDia_MouseDownEvent(object sender, MouseEventArgs e)
        {
        }
        private void BarDia_MouseMoveEvent(object sender, MouseEventArgs e)
        {
            pictureBox1_MouseMove(sender, e);
        }
        private void BarDia_MouseUpEvent(object sender, MouseEventArgs e)
        {
        }
        #endregion

        private void ProcessDiagramForm_Load(object sender, EventArgs e)
        {
            try
            {
                m_bDiaLoaded = true;
                // MdiParent must be set, or this throws into the catch below. MaximizedBounds is
                // set before WindowState so that maximizing fills the parent's client area.
                this.MaximizedBounds = MdiParent.ClientRectangle;
                this.WindowState = FormWindowState.Maximized;

                // Shrinks the first panel to its minimum size and disables it.
                splitContainer1.SplitterDistance = splitContainer1.Panel1MinSize;
                splitContainer1.Panel1.Enabled = false;
                this.WindowState = FormWindowState.Maximized;

                ResizeContent(this);
            }
            catch (Exception ex)
            {
                // Errors are logged and shown, but m_bDiaLoaded stays true.
                DebugInfo.AddMessageToLogFile(1, "(NI-PG2) Exception: " + ex.Message);
                MessageBox.Show(ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void splitContainer1_Panel2_Paint(object sender, PaintEventArgs e)
        {

        }

        private void InitHisDiagrams(Opc.Da.Server Server)
        {
            try
            {
                // A null server skips all diagrams without logging.
                if (Server == null)
                    return;

                // Figures of other types are skipped. Each history diagram reuses its own last
                // start and end times.
                foreach (object figure in figures)
                {
                    if (figure is PELRAVELLineDia1His)
                    {
                        PELRAVELLineDia1His fig = figure as PELRAVELLineDia1His;
                        fig.InitHistoryOutput(fig.LastStartTime, fig.LastEndTime, Server, m_Res, m_CultureString, m_ConfigData, m_PIDs);
                    }
                    else if (figure is PELRAVELLineDia2His)
                    {
                        PELRAVELLineDia2His fig = figure as PELRAVELLineDia2His;
                        fig.InitHistoryOutput(fig.LastStartTime, fig.LastEndTime, Server, m_Res, m_CultureString, m_ConfigData, m_PIDs);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // One failing figure stops the rest of the loop. The error is only logged, not
                // shown.
                TordeVel.DebugInfo.AddMessageToLogFile(1, "PG: InitHisDiagrams: " + ex.Message);
            }
        }
    }
}
