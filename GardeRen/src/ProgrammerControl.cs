/*
 * Small tile control that stands for a programmer attached to a device, remembering its device
 * type, address and parent DeviceControl. Clicks on the panel or either label are passed on as the
 * control's own Click, so callers only need to handle one event. The context menu raises
 * DeleteDevice or CopyDevice with this control as the sender. A counter is shown as "No.: n" and
 * is changed only through the increase and decrease methods.
 */
using System;
using System.Data;
using System.Text;
using System.Windows.Forms;
using TordeVel;


namespace GardeRen
{
    public partial class ProgrammerControl : UserControl
    {
        public short m_deviceType = 0;
        public byte m_IfcNr = 0;
        public ushort m_usAddr = 0;
        public ushort m_usNoProgrammer = 0;
        public DeviceControl m_ParentDevCtrl = null;

        private string m_CultureString = "de";
        public event EventHandler DeleteDevice = null;
        public event EventHandler CopyDevice = null;

        public ProgrammerControl(string CultureString, short deviceType, ushort usAddr, DeviceControl dev)
        {
            InitializeComponent();
            try
            {
                m_CultureString = CultureString;
                m_deviceType = deviceType;
                m_usAddr = usAddr;
                m_ParentDevCtrl = dev;

                // The wait cursor is cleared at the end even if loading the resources throws,
                // because the exception is caught and shown first.
                this.Cursor = Cursors.WaitCursor;

                PELRAVELResources res = new PELRAVELResources(m_CultureString);
                ChangeTextInContextMenus(res);

            }
            catch (Exception e)
            {
                MESSAGE.Exception(e.Message);
            }
            this.Cursor = Cursors.Default;
        }
        #region ContextMenuTexts
        private void ChangeTextInContextMenus(PELRAVELResources r)
        {
            DelProgrammerMI.Text = r.GetString("DelProgrammerMI");
            CopyProgrammerMI.Text = r.GetString("CopyProgrammerMI");
        }
        #endregion ContextMenuTexts

        #region DragnDrop
        private void lblType_Click(object sender, EventArgs e)
        {
            this.OnClick(e);
        }

        private void panel1_Click(object sender, EventArgs e)
        {
            this.OnClick(e);
        }

        private void DelDeviceMI_Click(object sender, EventArgs e)
        {
            // Handlers receive this control as sender, not the menu item, so they know which tile
            // to delete.
            DeleteDevice(this, e);
        }

        private void CopyDevMI_Click(object sender, EventArgs e)
        {
            CopyDevice(this, e);
        }
        #endregion DragnDrop

        private void lblNo_Click(object sender, EventArgs e)
        {
            this.OnClick(e);
        }

        private void ProgrammerControl_BackColorChanged(object sender, EventArgs e)
        {
            // The panel fills the whole control and covers it, so the colour set on the control is
            // copied to the panel to make it visible.
            panel1.BackColor = this.BackColor;
        }


        public ushort IncreaseNoProgrammer()
        {
            // ushort arithmetic is unchecked here, so going past 65535 wraps to 0.
            m_usNoProgrammer++;
            lblNo.Text = "No.: " + m_usNoProgrammer.ToString();
            return m_usNoProgrammer;
        }

        public ushort DecreaseNoProgrammer()
        {
            // The count stops at 0; at 0 the label is still refreshed and 0 is returned.
            if (m_usNoProgrammer > 0)
            {
                m_usNoProgrammer--;
            }
            lblNo.Text = "No.: " + m_usNoProgrammer.ToString();
            return m_usNoProgrammer;
        }
    }
}
