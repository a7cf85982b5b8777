/*
 * Wraps an object so a PropertyGrid shows only the named properties, while edits still reach the
 * object itself. The constructor keeps the target's descriptors whose names are listed and wraps
 * each in a Bound descriptor. Both GetProperties overloads return that same fixed collection and
 * ignore any attribute filter. The grid passes the wrapper as the component, so each Bound
 * descriptor ignores that argument and reads and writes the captured target instead.
 */
namespace SecurityMonitorPro
{
    using System;
    using System.ComponentModel;
    using System.Linq;

    /// <summary>
    /// Shows a chosen few of an object's properties in a PropertyGrid, reading and writing them on
    /// that object.
    /// </summary>
    internal sealed class PropertySubset : CustomTypeDescriptor
    {
        private readonly PropertyDescriptorCollection properties;

        public PropertySubset(object target, params string[] names)
        {
            // A name that matches no property is skipped without error. The order follows the
            // target's descriptors, not the names array. With no names, the grid shows nothing.
            properties = new PropertyDescriptorCollection(TypeDescriptor.GetProperties(target).Cast<PropertyDescriptor>()
                .Where(p => names.Contains(p.Name)).Select(p => (PropertyDescriptor)new Bound(target, p)).ToArray());
        }

        public override PropertyDescriptorCollection GetProperties() => properties;

        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes) => properties;

        /// <summary>A property of the target, whatever component the grid passes.</summary>
        private sealed class Bound : PropertyDescriptor
        {
            private readonly object target;

            private readonly PropertyDescriptor inner;

            public Bound(object target, PropertyDescriptor inner)
                : base(inner)
            {
                this.target = target;
                this.inner = inner;
            }

            /// <summary>
            /// The grid hands over the wrapper as the component, so the wrapper's type is the one
            /// reported.
            /// </summary>
            public override Type ComponentType => typeof(PropertySubset);

            public override bool IsReadOnly => inner.IsReadOnly;

            public override Type PropertyType => inner.PropertyType;

            /// <summary>
            /// Reset is never offered, which is why ResetValue below is empty.
            /// </summary>
            public override bool CanResetValue(object component) => false;

            public override object GetValue(object component) => inner.GetValue(target);

            public override void ResetValue(object component)
            {
            }

            public override void SetValue(object component, object value) => inner.SetValue(target, value);

            public override bool ShouldSerializeValue(object component) => false;
        }
    }
}
