using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace GardeRen
{
	/// <summary>
	/// The toolbox of the designer: tabs, each a list of items; an item is dragged onto the
	/// canvas as a ToolBoxItem whose Object is the control to create.
	/// </summary>
	public class ToolBox : Panel
	{
		private List<ToolBoxTab> m_Tabs = new List<ToolBoxTab>();
		private ImageList m_ImageList;
		private int m_SelectedTab;

		public int TabHeight = 18;
		public int ItemHeight = 20;
		public int ItemSpacing = 1;
		public Color ItemHoverColor = Color.BurlyWood;
		public Color ItemNormalColor = SystemColors.Control;
		public Color ItemSelectedColor = Color.Linen;

		public ToolBoxTab this[int index] { get { return m_Tabs[index]; } }

		public int SelectedTabIndex
		{
			get { return m_SelectedTab; }
			set { m_SelectedTab = value; LayoutItems(); }
		}

		public void SetImageList(ImageList imageList) { m_ImageList = imageList; }

		public void AddTab(string caption, int imageIndex)
		{
			m_Tabs.Add(new ToolBoxTab(this, caption, imageIndex));
			LayoutItems();
		}

		/// <summary>
		/// Rebuilds every control from scratch: one button per tab, plus the items of the selected
		/// tab only, directly below its button. Later tab buttons move down to make room. Runs
		/// after every tab, item or selection change.
		/// </summary>
		internal void LayoutItems()
		{
			SuspendLayout();
			Controls.Clear();
			int top = 0;
			for (int i = 0; i < m_Tabs.Count; i++)
			{
				// Per-iteration copy for the click handler. Capturing i instead would select index
				// m_Tabs.Count on every click.
				int nTab = i;
				Button btn = new Button();
				btn.Text = m_Tabs[i].Caption;
				btn.FlatStyle = FlatStyle.Flat;
				// Width is taken at layout time; the anchor keeps buttons and labels stretched
				// when the panel is resized later.
				btn.SetBounds(0, top, Width, TabHeight);
				btn.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
				btn.Click += delegate { SelectedTabIndex = nTab; };
				Controls.Add(btn);
				top += TabHeight + ItemSpacing;
				// An out-of-range SelectedTabIndex shows no items at all.
				if (i != m_SelectedTab)
					continue;
				foreach (ToolBoxItem item in m_Tabs[i].Items)
				{
					Label lbl = new Label();
					lbl.Text = item.Caption;
					lbl.Enabled = item.Enabled;
					lbl.ImageList = m_ImageList;
					// An index outside the image list leaves the label without an image instead of
					// throwing.
					if (m_ImageList != null && item.ImageIndex >= 0 && item.ImageIndex < m_ImageList.Images.Count)
						lbl.ImageIndex = item.ImageIndex;
					lbl.ImageAlign = ContentAlignment.MiddleLeft;
					lbl.TextAlign = ContentAlignment.MiddleRight;
					lbl.BackColor = ItemNormalColor;
					lbl.SetBounds(0, top, Width, ItemHeight);
					lbl.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
					ToolBoxItem dragItem = item;
					lbl.MouseEnter += delegate { lbl.BackColor = ItemHoverColor; };
					lbl.MouseLeave += delegate { lbl.BackColor = ItemNormalColor; OnMouseLeave(EventArgs.Empty); };
					lbl.MouseDown += delegate(object s, MouseEventArgs e)
					{
						// The selected colour stays until the mouse leaves the label.
						lbl.BackColor = ItemSelectedColor;
						OnMouseDown(e);
						// DoDragDrop returns only when the drag ends, so the panel's MouseUp is
						// raised here by hand. Disabled items still raise the mouse events but
						// start no drag.
						if (dragItem.Enabled)
							DoDragDrop(dragItem, DragDropEffects.Copy);
						OnMouseUp(e);
					};
					Controls.Add(lbl);
					top += ItemHeight + ItemSpacing;
				}
			}
			ResumeLayout();
		}
	}

	public class ToolBoxTab
	{
		private ToolBox m_Parent;
		public string Caption;
		public int ImageIndex;
		public List<ToolBoxItem> Items = new List<ToolBoxItem>();

		public ToolBoxTab(ToolBox parent, string caption, int imageIndex)
		{
			m_Parent = parent;
			Caption = caption;
			ImageIndex = imageIndex;
		}

		public void AddItem(string caption, int imageIndex, bool enabled, object obj)
		{
			ToolBoxItem item = new ToolBoxItem();
			item.Caption = caption;
			item.ImageIndex = imageIndex;
			item.Enabled = enabled;
			item.Object = obj;
			Items.Add(item);
			m_Parent.LayoutItems();
		}
	}

	public class ToolBoxItem
	{
		public string Caption;
		public int ImageIndex;
		public bool Enabled;
		public object Object;
	}
}
