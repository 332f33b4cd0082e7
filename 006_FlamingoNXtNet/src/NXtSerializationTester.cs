using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;


namespace FlamingoNXtNet
{
    static class nXtSerializationTester
    {
        /// <summary>
        /// Uses a MemoryStream to serialize, and then deserialize, a type.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value"></param>
        /// <returns></returns>
        public static T RoundTrip<T>(T value)
        {
            if (null == value)
            {
                throw new ArgumentNullException("value");
            }

            using (MemoryStream ms = new MemoryStream())
            {
                T deepCopy = default(T);

                try
                {
                    // serialize the value to a stream
                    BinaryFormatter bf = new BinaryFormatter();
                    // The type and everything it references must be serializable for
                    // BinaryFormatter to succeed.
                    bf.Serialize(ms, value);

                    // move the position to the beginning of the stream
                    ms.Seek(0, SeekOrigin.Begin);

                    // deserialize the stream back into an object
                    deepCopy = (T)bf.Deserialize(ms);
                }
                catch (Exception ex)
                {
                    Util.PrintExceptionMessage(ex);
                }
                // return the resulting
                return deepCopy;
            }
        }


    }
}
