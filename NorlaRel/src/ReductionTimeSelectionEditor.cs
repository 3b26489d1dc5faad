/*
 * Supplies a drop-down editor for Reductiontimes values in a property grid. It lists six fixed
 * labels in a combo box shown through the host's editor service, and turns the chosen position
 * into a new Reductiontimes with the matching REDUCTIONTIME. In every other case it returns the
 * incoming value unchanged.
 */
using System;
using System.ComponentModel;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using TordeVel;

namespace NorlaRel
{
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    public class ReductionTimeSelectionEditor : UITypeEditor
    {
        public ReductionTimeSelectionEditor() : base() { }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // DropDown makes the host show an arrow button that calls EditValue.
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, System.IServiceProvider provider, object value)
        {
            // The exact type check means null and subclasses of Reductiontimes are passed back
            // unedited.
            if (value == null || value.GetType() != typeof(Reductiontimes))
            {
                return value;
            }

            IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (edSvc != null)
            {
                ComboBox lb = new ComboBox();
                // DropDownList blocks typed text, so SelectedIndex is either -1 or a list
                // position.
                lb.DropDownStyle = ComboBoxStyle.DropDownList;

                lb.Items.Clear();
              
                // The item order must match the switch cases below; inserting or reordering a
                // label shifts every mapping.
                lb.Items.Add("Stundenwerte");
                lb.Items.Add("Zwei Stndenwerte");
                lb.Items.Add("Tageswerte");
                lb.Items.Add("Wochenwerte");
                lb.Items.Add("Monatswerte");
                lb.Items.Add("Jahreswerte");
              
                // The call blocks until the drop-down closes.
                edSvc.DropDownControl(lb);

                // For example, picking "Tageswerte" gives index 2 and so Day, while closing
                // without a choice gives -1 and falls through.
                switch (lb.SelectedIndex)
                {
                    case 0:
                        return new Reductiontimes() { ReductionTime = REDUCTIONTIME.One_Hour };
                    case 1:
                        return new Reductiontimes() { ReductionTime = REDUCTIONTIME.Two_Hours };
                    case 2:
                        return new Reductiontimes() { ReductionTime = REDUCTIONTIME.Day };
                    case 3:
                        return new Reductiontimes() { ReductionTime = REDUCTIONTIME.Week };
                    case 4:
                        return new Reductiontimes() { ReductionTime = REDUCTIONTIME.Month };
                    case 5:
                        return new Reductiontimes() { ReductionTime = REDUCTIONTIME.Year };
                }


                    return value;
            }
            return value;
        }

        public override void PaintValue(PaintValueEventArgs e)
        {
        }

        /// <summary>
        /// Returning false, together with the empty PaintValue, means no value preview is drawn.
        /// </summary>
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            return false;
        }
    }
}
