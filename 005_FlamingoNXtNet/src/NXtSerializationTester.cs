/*
 * Copies a value by writing it with BinaryFormatter to a memory stream and reading it back, which
 * shows whether its type survives binary serialization.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace FlamingoNXtNet
{
    static class NXtSerializationTester
    {
        /// <summary>
        /// Null throws ArgumentNullException; any serialization failure is logged and default(T) is
        /// returned.
        /// </summary>
        public static T RoundTrip<T>(T value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            using (MemoryStream stream = new MemoryStream())
            {
                T copy = default(T);
                try
                {
                    BinaryFormatter formatter = new BinaryFormatter();
                    formatter.Serialize(stream, value);
                    // Serialize leaves the position at the end, so Deserialize would find nothing
                    // to read without this rewind.
                    stream.Seek(0L, SeekOrigin.Begin);
                    copy = (T)formatter.Deserialize(stream);
                }
                catch (Exception ex)
                {
                    FlamingoNXtNet.Util.PrintExceptionMessage(ex);
                }               

                return copy;
            }
        }
    }
}
