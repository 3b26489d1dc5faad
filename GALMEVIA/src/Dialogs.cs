using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using TordeVel;

namespace GALMEVIA
{
	/// <summary>Asks for the comment of an alarm (alarm table, comment column).</summary>
	internal class AlarmComentForm : Form
	{
		/// <summary>
		/// Filled from the text box whenever the form closes, so it also holds the text after
		/// Cancel or the close box. Callers tell the cases apart by the dialog result.
		/// </summary>
		internal string m_Comment = "";
		private TextBox m_Text = new TextBox { Multiline = true, Location = new Point(12, 12), Size = new Size(360, 100) };

		internal AlarmComentForm(PELRAVELResources Res)
		{
			Name = "FRM_ALARMCOMENT";
			Text = "Kommentar";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MaximizeBox = MinimizeBox = false;
			ClientSize = new Size(384, 160);
			AddButtons(this, 120);
			Controls.Add(m_Text);
			// Called after the text box and buttons are added, so they are already in the form it
			// receives.
			Res.ChangeTextInForm(this);
			FormClosing += delegate { m_Comment = m_Text.Text; };
		}

		/// <summary>OK and Cancel at the bottom right of a dialog.</summary>
		internal static void AddButtons(Form frm, int y)
		{
			// Positions come from the client width, so ClientSize must be set before this call.
			// With width 384, OK spans 192 to 277 and Cancel 287 to 372, which leaves a 10 px gap
			// and a 12 px right margin.
			Button ok = new Button { Name = "BTN_OK", Text = "OK", DialogResult = DialogResult.OK, Location = new Point(frm.ClientSize.Width - 192, y), Size = new Size(85, 26) };
			Button cancel = new Button { Name = "BTN_CANCEL", Text = "Abbrechen", DialogResult = DialogResult.Cancel, Location = new Point(frm.ClientSize.Width - 97, y), Size = new Size(85, 26) };
			frm.Controls.AddRange(new Control[] { ok, cancel });
			// Enter then closes the dialog with OK and Esc with Cancel.
			frm.AcceptButton = ok;
			frm.CancelButton = cancel;
		}
	}

	/// <summary>Asks for a new start and end time of a history line diagram.</summary>
	internal class NewHisDateTime : Form
	{
		private DateTimePicker m_Start = new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = "dd.MM.yyyy HH:mm:ss", Location = new Point(120, 12), Size = new Size(180, 22) };
		private DateTimePicker m_End = new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = "dd.MM.yyyy HH:mm:ss", Location = new Point(120, 44), Size = new Size(180, 22) };

		internal NewHisDateTime(PELRAVELResources Res, string CultureString)
		{
			Name = "NewLineTimeMI";
			Text = "Zeitraum";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MaximizeBox = MinimizeBox = false;
			ClientSize = new Size(312, 112);
			Controls.AddRange(new Control[] { m_Start, m_End,
				new Label { Name = "LBL_STARTTIME", Text = "Start", Location = new Point(12, 15), Size = new Size(105, 20) },
				new Label { Name = "LBL_ENDTIME", Text = "Ende", Location = new Point(12, 47), Size = new Size(105, 20) } });
			AlarmComentForm.AddButtons(this, 78);
			Res.ChangeTextInForm(this);
		}

		/// <summary>True with the times changed when the user confirms a start before the end.</summary>
		internal bool ShowDialog(ref DateTime StartTime, ref DateTime EndTime)
		{
			// DateTimePicker throws ArgumentOutOfRangeException for a value outside MinDate and
			// MaxDate.
			m_Start.Value = StartTime;
			m_End.Value = EndTime;
			// Equal start and end also count as invalid. On any false return the ref values keep
			// what they held.
			if (ShowDialog() != DialogResult.OK || m_Start.Value >= m_End.Value)
				return false;
			StartTime = m_Start.Value;
			EndTime = m_End.Value;
			return true;
		}
	}

	/// <summary>Picks the items to remove from a diagram.</summary>
	internal class SelectItemsToRemoveFrm : Form
	{
		private CheckedListBox m_List = new CheckedListBox { Location = new Point(12, 12), Size = new Size(360, 240), CheckOnClick = true, HorizontalScrollbar = true };

		internal SelectItemsToRemoveFrm(MSICONFIGSTRUCT ConfigData, PELRAVELResources Res, string CultureString)
		{
			Name = "RemoveLineItemMI";
			Text = "Items entfernen";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MaximizeBox = MinimizeBox = false;
			ClientSize = new Size(384, 300);
			Controls.Add(m_List);
			AlarmComentForm.AddButtons(this, 264);
			Res.ChangeTextInForm(this);
		}

		/// <summary>Returns the checked names, or null when cancelled.</summary>
		internal ArrayList ShowDialog(ArrayList Items)
		{
			// Items are appended, so a second call on the same form lists them twice.
			foreach (object item in Items)
				m_List.Items.Add(item);
			if (ShowDialog() != DialogResult.OK)
				return null;
			// With OK and nothing checked this is an empty list, not null.
			return new ArrayList(m_List.CheckedItems);
		}
	}
}
