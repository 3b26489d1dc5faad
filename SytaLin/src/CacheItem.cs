using System;
using Opc;
using Opc.Da;

namespace SytaLin
{
    /// <summary>
    /// An item of the cache: its id and the device that holds it. Each call goes to the matching
    /// IDevice call; the value is converted to the type the client asked for.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class CacheItem
    {
        private string m_itemID = null;
        private IDevice m_device = null;

        public CacheItem(string itemID, IDevice device)
        {
            // Both are required. Every call below is forwarded to the device with this id.
            if (itemID == null) throw new ArgumentNullException("itemID");
            if (device == null) throw new ArgumentNullException("device");
            m_itemID = itemID;
            m_device = device;
        }

        public string ItemID { get { return m_itemID; } }

        public ItemValueResult Read(PropertyID propertyID)
        {
            return m_device.Read(m_itemID, propertyID);
        }

        /// <summary>
        /// Reads Property.VALUE and converts it to reqType; locale, maxAge and supportsCOM do not
        /// change the outcome.
        /// </summary>
        public ItemValueResult Read(string locale, Type reqType, int maxAge, bool supportsCOM)
        {
            return ChangeType(m_device.Read(m_itemID, Property.VALUE), reqType);
        }

        public ItemValueResult ReadPropertyValue(string locale, Type reqType, bool supportsCOM, PropertyID propertyID)
        {
            ItemValueResult result = ChangeType(m_device.Read(m_itemID, propertyID), reqType);
            // Names the result "itemID:code", e.g. "Tank1.Temp:2" for property code 2.
            if (result != null) result.ItemName = m_itemID + ":" + propertyID.Code.ToString();
            return result;
        }

        public object ReadProperty(PropertyID propertyID)
        {
            ItemValueResult result = m_device.Read(m_itemID, propertyID);
            // A failed read and a missing result both give null, just like a property whose value
            // is null.
            return (result != null && result.ResultID.Succeeded()) ? result.Value : null;
        }

        public ItemValueResult ReadLastValue(bool bGradient)
        {
            return m_device.GetLastReadValue(m_itemID, bGradient);
        }

        public IdentifiedResult Write(string locale, ItemValue value, bool supportsCOM)
        {
            return m_device.Write(m_itemID, Property.VALUE, value);
        }

        public IdentifiedResult WritePropertyValue(string locale, ItemValue value, bool supportsCOM, PropertyID propertyID)
        {
            return m_device.Write(m_itemID, propertyID, value);
        }

        public ItemPropertyCollection GetAvailableProperties(bool returnValues)
        {
            return m_device.GetAvailableProperties(m_itemID, returnValues);
        }

        public ItemPropertyCollection GetAvailableProperties(PropertyID[] propertyIDs, bool returnValues)
        {
            return m_device.GetAvailableProperties(m_itemID, propertyIDs, returnValues);
        }

        /// <summary>The properties of a property item ("item:pid"), named after it.</summary>
        public ItemPropertyCollection GetAvailablePropertyProperties(PropertyID[] propertyIDs, bool returnValues, string itemName, PropertyID propertyID)
        {
            ItemPropertyCollection properties = m_device.GetAvailableProperties(m_itemID, propertyIDs, returnValues);
            // The device's collection takes the name the caller passes, e.g. "item:pid".
            properties.ItemName = itemName;
            return properties;
        }

        /// <summary>
        /// This and the next three methods use this item's own id; their itemID argument is not
        /// read.
        /// </summary>
        public ResultID GetDeviceItem(string itemID, ref DeviceItem devItem)
        {
            return m_device.GetDeviceItem(m_itemID, ref devItem);
        }

        public uint ItemInUseCounter(string itemID, short sAddOrRemove)
        {
            return m_device.ItemInUseCounter(m_itemID, sAddOrRemove);
        }

        public float GetItemsDeadBand(string itemID)
        {
            return m_device.GetItemsDeadBand(m_itemID);
        }

        public int AdjustItemSamplingRate(string itemID, int SamplingRate)
        {
            return m_device.AdjustItemSamplingRate(m_itemID, SamplingRate);
        }

        /// <summary>Converts a read value to the requested type; E_BADTYPE when it cannot be.</summary>
        private static ItemValueResult ChangeType(ItemValueResult result, Type reqType)
        {
            // Null results, failed reads, null values and a null reqType pass through unconverted.
            if (result == null || reqType == null || result.Value == null || result.ResultID.Failed()) return result;
            try
            {
                // Changes the result object returned by the device, in place.
                result.Value = Opc.Convert.ChangeType(result.Value, reqType);
            }
            catch (Exception)
            {
                result.Value = null;
                // A value that cannot be converted is cleared and reported as E_BADTYPE instead of
                // throwing.
                result.ResultID = ResultID.Da.E_BADTYPE;
            }
            return result;
        }
    }
}
