using System;

namespace GardeRen
{
	/// <summary>
	/// Summary description for SelectEvent.
	/// </summary>
	public delegate void SelectEvent_EventHandler(Object sender, System.Windows.Forms.TreeViewEventArgs e);
}
