using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace TordeVel
{
    /// <summary>Names the resource strings that give a property's category, name and description.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class GlobalizedPropertyAttribute : Attribute
    {
        public string CategoryId { get; set; }
        public string DisplayNameId { get; set; }
        public string DescriptionId { get; set; }

        /// <summary>
        /// All ids stay null here, so all three texts come from the property itself.
        /// </summary>
        public GlobalizedPropertyAttribute()
        {
        }

        public GlobalizedPropertyAttribute(string categoryId, string displayNameId, string descriptionId)
        {
            CategoryId = categoryId;
            DisplayNameId = displayNameId;
            DescriptionId = descriptionId;
        }
    }

    /// <summary>The place of a property in the property grid.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class PropertyOrderAttribute : Attribute
    {
        public int Order { get; private set; }

        public PropertyOrderAttribute(int order)
        {
            Order = order;
        }
    }

    /// <summary>
    /// Expandable converter that shows the properties in PropertyOrder and takes their category, name
    /// and description from the common strings named by GlobalizedProperty.
    /// </summary>
    public class PropertiesDeluxeTypeConverter : ExpandableObjectConverter
    {
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(value, attributes, true);
            // One resources object serves every descriptor built in this call.
            PELRAVELResources res = new PELRAVELResources(null);
            List<KeyValuePair<int, PropertyDescriptor>> list = new List<KeyValuePair<int, PropertyDescriptor>>();
            foreach (PropertyDescriptor pd in pdc)
            {
                PropertyOrderAttribute order = (PropertyOrderAttribute)pd.Attributes[typeof(PropertyOrderAttribute)];
                // A property without PropertyOrder gets int.MaxValue, so it follows every ordered
                // one. For example, orders 2, none and 1 come out as 1, 2, then the unordered one.
                list.Add(new KeyValuePair<int, PropertyDescriptor>(order != null ? order.Order : int.MaxValue, new GlobalizedPropertyDescriptor(pd, res)));
            }
            // Ties, including all unordered properties, fall back to ordinal name order. List.Sort
            // is not stable, so without this tie-break equal orders could change places between
            // calls.
            list.Sort((a, b) => a.Key != b.Key ? a.Key.CompareTo(b.Key) : string.Compare(a.Value.Name, b.Value.Name, StringComparison.Ordinal));
            PropertyDescriptor[] props = new PropertyDescriptor[list.Count];
            string[] names = new string[list.Count];
            for (int i = 0; i < list.Count; i++)
            {
                props[i] = list[i].Value;
                names[i] = list[i].Value.Name;
            }
            // The names array lists every property in sorted order, so sorting by it makes the
            // returned collection keep exactly the order built above.
            return new PropertyDescriptorCollection(props).Sort(names);
        }

        /// <summary>
        /// Replaces only the category, display name and description. Every value operation goes to
        /// the wrapped descriptor.
        /// </summary>
        private class GlobalizedPropertyDescriptor : PropertyDescriptor
        {
            private readonly PropertyDescriptor m_Base;
            private readonly string m_Category, m_DisplayName, m_Description;

            public GlobalizedPropertyDescriptor(PropertyDescriptor pd, PELRAVELResources res) : base(pd)
            {
                m_Base = pd;
                // Each id is checked on its own. A missing attribute or a null id keeps the
                // wrapped descriptor's text for that field only.
                GlobalizedPropertyAttribute g = (GlobalizedPropertyAttribute)pd.Attributes[typeof(GlobalizedPropertyAttribute)];
                // Texts are looked up once, when the descriptor is built, not on each read.
                m_Category = (g != null && g.CategoryId != null) ? res.GetString(g.CategoryId) : pd.Category;
                m_DisplayName = (g != null && g.DisplayNameId != null) ? res.GetString(g.DisplayNameId) : pd.DisplayName;
                m_Description = (g != null && g.DescriptionId != null) ? res.GetString(g.DescriptionId) : pd.Description;
            }

            public override string Category { get { return m_Category; } }
            public override string DisplayName { get { return m_DisplayName; } }
            public override string Description { get { return m_Description; } }
            public override Type ComponentType { get { return m_Base.ComponentType; } }
            public override bool IsReadOnly { get { return m_Base.IsReadOnly; } }
            public override Type PropertyType { get { return m_Base.PropertyType; } }
            public override bool CanResetValue(object component) { return m_Base.CanResetValue(component); }
            public override object GetValue(object component) { return m_Base.GetValue(component); }
            public override void ResetValue(object component) { m_Base.ResetValue(component); }
            public override void SetValue(object component, object value) { m_Base.SetValue(component, value); }
            public override bool ShouldSerializeValue(object component) { return m_Base.ShouldSerializeValue(component); }
        }
    }
}
