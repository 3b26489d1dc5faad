using System;
using System.Security;
using System.Security.Permissions;

namespace SytaLin
{
    /// <summary>
    /// Contains information about the continuation point for an OPC Data Access browse operation.
    /// </summary>
    [Serializable]
    internal class BrowsePosition : Opc.Da.BrowsePosition
    {
        /// <summary>
        /// The index of next item to return from the filtered results.
        /// </summary>
        public int Index
        {
            // Advanced by the browse code so the next call resumes after the last element
            // returned.
            get { return m_index; }
            set { m_index = value; }
        }

        /// <summary>
        /// Creates a new instance of the object.
        /// </summary>
        public BrowsePosition(Opc.ItemIdentifier itemID, Opc.Da.BrowseFilters filters) : base(itemID, filters)
        {
        }

        /// <summary>
        /// Starts at 0, so a new position begins with the first filtered result.
        /// </summary>
        private int m_index = 0;
    }
}
