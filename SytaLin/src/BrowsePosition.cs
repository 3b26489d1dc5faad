/*
 * Extends the OPC DA browse position with an integer index that starts at zero and can be read and
 * changed freely, while the item ID and filters go unchanged to the base class.
 */
#region Using Directives
using Opc;
using Opc.Da;

using CommonNetApi   =   TordeVel;
#endregion

namespace SytaLin
{
	//-----------------------------------------//
	// Summary: Defines the browse position data.
	
	[System.Serializable]
	internal class BrowsePosition : Opc.Da.BrowsePosition
	{
		private int m_index = 0;
		
		//-------------------------------------//
		// Summary: Defines the browse position data.
		public BrowsePosition(
			Opc.ItemIdentifier itemID,
			Opc.Da.BrowseFilters filters)
		:
			base(itemID, filters)
		{
		}
	
		//--------------------------------------//
		public int Index
		{
			get { return m_index;  }
			set { m_index = value; }
		}
	}	
}
