/*
 * Tab event callbacks that receive the sending ToolBoxTab, typed, with mouse or plain event data.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace GardeRen
{
	public delegate void TabMouseEventHandler(ToolBoxTab sender, MouseEventArgs e);
	public delegate void TabSelectionChangedHandler(ToolBoxTab sender, EventArgs e);
}
