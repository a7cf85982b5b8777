namespace SettingsContract
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.Serialization;
    using System.Xml;

    /// <summary>
    /// Base of every settings object. Its XML form (public read/write properties) is how it is
    /// stored, and also gives the deep copy (Clone) and the value equality (Equals).
    /// </summary>
    public abstract class SettingsBase : ICloneable
    {
        private static Type[] knownTypes;

        private static DataContractSerializer CreateSerializer()
        {
            if (knownTypes == null)
            {
                Type[] types;
                try
                {
                    types = typeof(SettingsBase).Assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }

                knownTypes = types.Where(t => !t.IsAbstract && typeof(SettingsBase).IsAssignableFrom(t)).ToArray();
            }

            return new DataContractSerializer(typeof(SettingsBase), knownTypes);
        }

        /// <summary>Writes a settings object as XML.</summary>
        public static string ToXml(SettingsBase settings)
        {
            var text = new StringWriter();
            using (var writer = XmlWriter.Create(text))
            {
                CreateSerializer().WriteObject(writer, settings);
            }

            return text.ToString();
        }

        /// <summary>Reads a settings object written by ToXml.</summary>
        public static T FromXml<T>(string xml)
        {
            using (var reader = XmlReader.Create(new StringReader(xml)))
            {
                return (T)CreateSerializer().ReadObject(reader);
            }
        }

        /// <summary>A deep copy: no settings object is shared with the original.</summary>
        public virtual object Clone() => FromXml<object>(ToXml(this));

        public override bool Equals(object obj) =>
            obj is SettingsBase other && other.GetType() == GetType() && ToXml(other) == ToXml(this);

        public override int GetHashCode() => GetType().GetHashCode();
    }
}
