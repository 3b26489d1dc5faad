#region using

using System;
using System.Windows.Forms;

#endregion

namespace GALMEVIA
{
	/// <summary>
	/// Summary description for ProcessDiagramForm.
	/// </summary>
	internal partial class ProcessDiagramForm : System.Windows.Forms.Form
	{
        #region Event Handler

        private void ProcessDiagramForm_Activated(object sender, EventArgs e)
        {
        }

        private void ProcessDiagramForm_Resize(object sender, EventArgs e)
        {
            Control control = (Control)sender;
            ResizeContent(control);
        }

        /// <summary>
        /// Resize all the objects in the content
        /// </summary>
        /// <param name="ctrl"></param>
        private void ResizeContent(Control ctrl)
        {
            float xScaleRatio = 1;  //寬縮放比例
            float yScaleRatio = 1;   //高縮放比例

            try
            {
                if ((!m_bDiaLoaded) || (this.WindowState == FormWindowState.Minimized) || (ctrl.ClientSize.Height == 0) || (ctrl.ClientSize.Width == 0))
                {
                    return;
                }
                if (this.m_DiaHeight <= 0)
                {
                    this.m_DiaHeight = ClientSize.Height;
                }
                if (this.m_DiaWidth <= 0)
                {
                    this.m_DiaWidth = ClientSize.Width;
                }

                pictureBox1.Width = ClientSize.Width;
                pictureBox1.Height = ClientSize.Height;

                if (m_DiaWidth > 0)
                {
                    if (m_DiaWidth != ctrl.ClientSize.Width)
                    {
                        xScaleRatio = (float)ctrl.ClientSize.Width / (float)m_DiaWidth;  //計算寬度調整比例
                    }
                    else
                    {
                        xScaleRatio = 1;
                    }
                }

                if (m_DiaHeight > 0)
                {
                    if (m_DiaHeight != ctrl.ClientSize.Height)
                    {
                        yScaleRatio = (float)ctrl.ClientSize.Height / (float)m_DiaHeight; //計算高度比例
                    }
                    else
                    {
                        yScaleRatio = 1;
                    }
                }

                ChangeFigures2(xScaleRatio, yScaleRatio);   //按比例調整流程設備圖

                } catch (Exception ex) {
                    TordeVel.MESSAGE.Exception(ex.Message);
                }
        }

        private void pictureBox1_Resize(object sender, EventArgs e)
        {

        }

        #endregion
    }
}
