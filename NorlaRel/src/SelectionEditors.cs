using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace NorlaRel
{
    /// <summary>
    /// Picks an item and its PID for an ITEMANDPID through SelectItemAndPid. Other values come
    /// back unchanged.
    /// </summary>
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    public class ItemSelectionEditor : UITypeEditor
    {
        /// <summary>
        /// Modal makes the property grid show a "..." button that calls EditValue.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Outside a designer there is no editor service, and the value comes back unchanged. A
            // value of another type also comes back unchanged.
            IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (edSvc == null || !(value is ITEMANDPID))
                return value;

            using (SelectItemAndPid dlg = new SelectItemAndPid((ITEMANDPID)value))
            {
                // Cancel keeps the old value; the dialog is disposed either way.
                if (edSvc.ShowDialog(dlg) == DialogResult.OK)
                    return dlg.Value;
            }
            return value;
        }
    }

    /// <summary>
    /// Picks a history item and its PID for a HISITEMANDPID through SelectItemAndPid.
    /// </summary>
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    public class HisItemSelectionEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (edSvc == null || !(value is HISITEMANDPID))
                return value;

            using (SelectItemAndPid dlg = new SelectItemAndPid((HISITEMANDPID)value))
            {
                // Returns Value2, not Value as ItemSelectionEditor does.
                if (edSvc.ShowDialog(dlg) == DialogResult.OK)
                    return dlg.Value2;
            }
            return value;
        }
    }

    /// <summary>
    /// Picks a file for a string property; the subclasses give the file filter.
    /// </summary>
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    public abstract class FileSelectionEditor : UITypeEditor
    {
        /// <summary>
        /// Must be pairs of description and pattern, all separated by '|'. An odd count makes
        /// OpenFileDialog throw ArgumentException when it is set.
        /// </summary>
        protected abstract string Filter { get; }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        /// <summary>
        /// Uses no editor service, so it also works outside a designer. A non-string value opens
        /// the dialog with no file name; OK returns the full path chosen.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Filter = Filter;
                dlg.FileName = value as string;
                if (dlg.ShowDialog() == DialogResult.OK)
                    return dlg.FileName;
            }
            return value;
        }
    }

    /// <summary>Picks the process picture (XML) a button opens.</summary>
    public class ProcDiaSelectionEditor : FileSelectionEditor
    {
        protected override string Filter { get { return "Process pictures (*.xml)|*.xml|All files (*.*)|*.*"; } }
    }

    /// <summary>Picks the external program a button starts.</summary>
    public class ExtProgSelectionEditor : FileSelectionEditor
    {
        protected override string Filter { get { return "Programs (*.exe)|*.exe|All files (*.*)|*.*"; } }
    }

    /// <summary>Picks the application a button starts.</summary>
    public class ApplicationSelectionEditor : FileSelectionEditor
    {
        protected override string Filter { get { return "Applications (*.exe)|*.exe|All files (*.*)|*.*"; } }
    }
}
