/*
 * Deep-copies an object by binary-serializing it into a memory stream and deserializing it back.
 * TFilter.Clone uses it, so every field type reachable from a filter must be serializable.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace TallaLin.Util
{
    public static class CloneObject
    {
        public static T Clone<T>(T source)
        {
            // The check is on the static type T, not on the runtime type of source.
            if (!typeof(T).IsSerializable)
            {
                throw new ArgumentException("The type must be serializable.", "source");
            }

            // Don't serialize a null object, simply return the default for that object
            if (Object.ReferenceEquals(source, null))
            {
                return default(T);
            }

            IFormatter formatter = new BinaryFormatter();
            Stream stream = new MemoryStream();
            using (stream)
            {
                formatter.Serialize(stream, source);
                // Rewinds so deserialization reads from the start of what was just written.
                stream.Seek(0, SeekOrigin.Begin);
                return (T)formatter.Deserialize(stream);
            }
        }
    }
}
