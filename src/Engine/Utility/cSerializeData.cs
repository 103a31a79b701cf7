/*
 * Saves objects to files and loads them back in three forms: plain BinaryFormatter output,
 * BinaryFormatter output passed through a DES CryptoStream, and XmlSerializer text. Most public
 * methods report success as a bool instead of throwing; exceptions are caught, passed to
 * GlobalObjects.oLogWriterNew.LogException and turned into false. A loader's ref argument is
 * assigned only after deserialization and the cast succeed, so on failure it keeps its old value.
 * The encrypted writers and readers derive key and IV the same way from
 * GlobalObjects.oAppSettings.ENCRYPTION_KEY, so a file reads back only while that setting matches
 * the one it was written with. Dictionaries go to XML through cSerializableDictionary, and the XML
 * collection helpers read and write arrays of T.
 */
namespace MeldeRix.Engine.Utility
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Security.Cryptography;
    using System.Text;
    using System.Xml;
    using System.Xml.Serialization;

    using MeldeRix.Engine.Base;

    #region cSerializeData

    /// <summary>
    /// Class to handle data serialization. Supports Xml/Binary
    /// </summary>
    public class cSerializeData
    {
        /// <summary>
        /// Method to serialize the data into Binary Format
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="oList"></param>
        /// <param name="sFileName"></param>
        /// <returns></returns>
        public bool SerializeBinData<T>(List<T> oList, string sFileName = "")
        {
            // A null or empty name returns false without touching the disk; otherwise
            // FileMode.Create makes a new file or truncates an existing one before the list is
            // written, so the file ends up holding only this list.
            var bStatus = false;

            try
            {
                var sPath = sFileName;

                if (string.IsNullOrEmpty(sPath))
                {
                    return bStatus;
                }

                using (Stream oStream = File.Open(sPath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                {
                    var oBinaryFormatter = new BinaryFormatter();
                    // Writes unencrypted BinaryFormatter data, which DeserializeBinData reads back
                    // with T set to the list type.
                    oBinaryFormatter.Serialize(oStream, oList);
                    bStatus = true;
                }
            }
            catch (Exception ex)
            {
                bStatus = false;
                GlobalObjects.oLogWriterNew.LogException("Encryption", ex);
            }

            return bStatus;
        }

        /// <summary>
        /// Method to serialize the data in encrypted binary format
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="oList"></param>
        /// <param name="sFileName"></param>
        /// <returns></returns>
        public bool SerializeDataEnc<T>(ref List<T> oList, string sFileName = "")
        {
            var bStatus = false;

            try
            {
                var sPath = sFileName;

                if (string.IsNullOrEmpty(sPath))
                {
                    return bStatus;
                }

                using (var des = new DESCryptoServiceProvider())
                {
                    // DES takes a 64-bit key and a 64-bit IV, so the setting's ASCII bytes must
                    // number exactly eight; any other length makes the setter throw, which reaches
                    // the catch and returns false before the file is opened, leaving any existing
                    // file untouched.
                    des.Key = Encoding.ASCII.GetBytes(GlobalObjects.oAppSettings.ENCRYPTION_KEY);
                    des.IV = Encoding.ASCII.GetBytes(GlobalObjects.oAppSettings.ENCRYPTION_KEY);

                    using (Stream oStream = File.Open(sPath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                    {
                        // Serialized bytes pass through the encryptor on their way to the file;
                        // disposing csEncrypt writes the final padded block, so the file is
                        // complete only once this using closes.
                        using (var csEncrypt = new CryptoStream(oStream, des.CreateEncryptor(), CryptoStreamMode.Write))
                        {
                            var oBinaryFormatter = new BinaryFormatter();
                            oBinaryFormatter.Serialize(csEncrypt, oList);
                            bStatus = true;
                        }
                    }

                    des.Clear();
                }
            }
            catch (Exception ex)
            {
                // The flag is cleared again because it is already true when the failure comes from
                // closing the crypto or file stream after Serialize has returned.
                bStatus = false;
                GlobalObjects.oLogWriterNew.LogException("Encryption", ex);
            }

            return bStatus;
        }

        /// <summary>
        /// Method to serialize the data in encrypted binary format
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="oHashSet"></param>
        /// <param name="sFileName"></param>
        /// <returns></returns>
        public bool SerializeDataEnc<T>(ref ICollection<T> oHashSet, string sFileName = "")
        {
            // Same steps as the List overload; C# binds a ref argument only to a parameter of the
            // identical type, so this one serves variables declared as ICollection<T>, for example
            // one holding a HashSet<T>.
            var bStatus = false;

            try
            {
                var sPath = sFileName;

                if (string.IsNullOrEmpty(sPath))
                {
                    return bStatus;
                }

                using (var des = new DESCryptoServiceProvider())
                {
                    des.Key = Encoding.ASCII.GetBytes(GlobalObjects.oAppSettings.ENCRYPTION_KEY);
                    des.IV = Encoding.ASCII.GetBytes(GlobalObjects.oAppSettings.ENCRYPTION_KEY);

                    using (Stream oStream = File.Open(sPath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                    {
                        using (var csEncrypt = new CryptoStream(oStream, des.CreateEncryptor(), CryptoStreamMode.Write))
                        {
                            var oBinaryFormatter = new BinaryFormatter();
                            oBinaryFormatter.Serialize(csEncrypt, oHashSet);
                            bStatus = true;
                        }
                    }

                    des.Clear();
                }
            }
            catch (Exception ex)
            {
                bStatus = false;
                GlobalObjects.oLogWriterNew.LogException("Encryption", ex);
            }

            return bStatus;
        }

        /// <summary>
        /// Method to serialize the data in encrypted binary format
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="oInput"></param>
        /// <param name="sFilePath"></param>
        /// <returns></returns>
        public bool SerializeDataEnc<T>(ref T oInput, string sFilePath = "")
        {
            // Serves ref variables of any other declared type; a List<T> variable still binds to
            // the more specific overload above. All three overloads write the same encrypted
            // format, which either DeserializeDataEnc overload can read.
            var bStatus = false;

            try
            {
                if (string.IsNullOrEmpty(sFilePath))
                {
                    return bStatus;
                }

                // Key and IV come from the same setting as in the other encrypted methods; a wrong
                // length throws here and returns false.
                using (var des = new DESCryptoServiceProvider())
                {
                    des.Key = Encoding.ASCII.GetBytes(GlobalObjects.oAppSettings.ENCRYPTION_KEY);
                    des.IV = Encoding.ASCII.GetBytes(GlobalObjects.oAppSettings.ENCRYPTION_KEY);

                    using (Stream oStream = File.Open(sFilePath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                    {
                        using (var csEncrypt = new CryptoStream(oStream, des.CreateEncryptor(), CryptoStreamMode.Write))
                        {
                            var oBinaryFormatter = new BinaryFormatter();
                            oBinaryFormatter.Serialize(csEncrypt, oInput);
                            bStatus = true;
                        }
                    }

                    des.Clear();
                }
            }
            catch (Exception ex)
            {
                bStatus = false;
                GlobalObjects.oLogWriterNew.LogException("Encryption", ex);
            }

            return bStatus;
        }

        /// <summary>
        /// Method to serialize dictionary data in binary format
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="oDictionary"></param>
        /// <param name="sFileName"></param>
        /// <returns></returns>
        public bool SerializeData<TKey, TValue>(ref Dictionary<TKey, TValue> oDictionary, string sFileName = "")
        {
            // Unencrypted, like SerializeBinData, so DeserializeData and not DeserializeDataEnc
            // reads the result back.
            var bStatus = false;

            try
            {
                var sPath = sFileName;

                if (string.IsNullOrEmpty(sPath))
                {
                    return bStatus;
                }

                using (Stream oStream = File.Open(sPath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                {
                    var oFormatter = new BinaryFormatter();
                    oFormatter.Serialize(oStream, oDictionary);
                    bStatus = true;
                }
            }
            catch (Exception ex)
            {
                bStatus = false;
                GlobalObjects.oLogWriterNew.LogException("Encryption", ex);
            }

            return bStatus;
        }

        /// <summary>
        /// Method to Deserialize encrypted data back to original format
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="oICollection"></param>
        /// <param name="sFileName"></param>
        /// <returns></returns>
        public bool DeserializeDataEnc<T>(ref ICollection<T> oICollection, string sFileName)
        {
            // Reverses SerializeDataEnc with the same key and IV derivation. An empty name returns
            // from inside the try and skips the GC.Collect at the end, while success and caught
            // failures both reach it.
            var bStatus = false;

            try
            {
                if (string.IsNullOrEmpty(sFileName))
                {
                    return bStatus;
                }

                using (var des = new DESCryptoServiceProvider())
                {
                    des.Key = Encoding.ASCII.GetBytes(GlobalObjects.oAppSettings.ENCRYPTION_KEY);
                    des.IV = Encoding.ASCII.GetBytes(GlobalObjects.oAppSettings.ENCRYPTION_KEY);
                    // FileMode.Open throws for a missing file, which is logged and returns false.
                    using (var oFileStream = File.Open(sFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        lock (oFileStream)
                        {
                            using (var cryptStream = new CryptoStream(
                                oFileStream,
                                des.CreateDecryptor(),
                                CryptoStreamMode.Read))
                            {
                                var binInputFormatter = new BinaryFormatter();

                                // A stored object that is not an ICollection<T> throws
                                // InvalidCastException here, leaving oICollection as it was.
                                var tmpList = (ICollection<T>)binInputFormatter.Deserialize(cryptStream);

                                // The check is on the exact runtime type. A List<T> is copied into
                                // a fresh List<T> and the deserialized one emptied, so with three
                                // stored items the caller gets a new list of three. A HashSet<T>,
                                // or a class derived from List<T>, is handed back as deserialized.
                                if (tmpList.GetType().Equals(typeof(List<T>)))
                                {
                                    oICollection = new List<T>(tmpList);
                                    tmpList.Clear();
                                    tmpList = null;
                                }
                                else
                                {
                                    oICollection = tmpList;
                                }
                            }
                        }

                        oFileStream.Dispose();
                    }

                    // Set only after the crypto and file streams are closed, so a failure while
                    // reading the final block still returns false.
                    bStatus = true;

                    des.Clear();
                }
            }
            catch (Exception ex)
            {
                bStatus = false;
                GlobalObjects.oLogWriterNew.LogException("Decryption", ex);
            }

            GC.Collect();

            return bStatus;
        }

        /// <summary>
        /// Method to Deserialize encrypted data back to original format
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="oInput"></param>
        /// <param name="sFilePath"></param>
        /// <returns></returns>
        public bool DeserializeDataEnc<T>(ref T oInput, string sFilePath = "")
        {
            // Counterpart of the ref T writer. The decrypted object is cast to T, so a file
            // holding another type throws, is logged, and leaves oInput unchanged.
            var bStatus = false;

            try
            {
                if (string.IsNullOrEmpty(sFilePath))
                {
                    return bStatus;
                }

                using (var des = new DESCryptoServiceProvider())
                {
                    des.Key = Encoding.ASCII.GetBytes(GlobalObjects.oAppSettings.ENCRYPTION_KEY);
                    des.IV = Encoding.ASCII.GetBytes(GlobalObjects.oAppSettings.ENCRYPTION_KEY);
                    using (var oFileStream = File.Open(sFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        lock (oFileStream)
                        {
                            using (var cryptStream = new CryptoStream(
                                oFileStream,
                                des.CreateDecryptor(),
                                CryptoStreamMode.Read))
                            {
                                var binInputFormatter = new BinaryFormatter();
                                // The whole object graph is read through the decryptor before the
                                // assignment happens.
                                oInput = (T)binInputFormatter.Deserialize(cryptStream);
                            }
                        }

                        oFileStream.Dispose();
                    }

                    bStatus = true;

                    des.Clear();
                }
            }
            catch (Exception ex)
            {
                bStatus = false;
                GlobalObjects.oLogWriterNew.LogException("Decryption", ex);
            }

            // Runs after success and after a caught failure, but not after the early return for an
            // empty path.
            GC.Collect();

            return bStatus;
        }

        /// <summary>
        /// Method to De-serialize the binary formatted file back to original format
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="oObject"></param>
        /// <param name="sFileName"></param>
        /// <returns></returns>
        public bool DeserializeBinData<T>(ref T oObject, string sFileName)
        {
            // File.Exists is false for a null, empty or missing path, so all three return false
            // without logging, unlike failures while reading.
            var bStatus = false;

            try
            {
                if (!File.Exists(sFileName))
                {
                    return bStatus;
                }

                using (Stream oStream = File.Open(sFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    var oBinFormatter = new BinaryFormatter();

                    // Expects plain, unencrypted data such as SerializeBinData writes; a file from
                    // SerializeDataEnc fails here and is logged.
                    oObject = (T)oBinFormatter.Deserialize(oStream);
                }

                bStatus = true;
            }
            catch (Exception ex)
            {
                bStatus = false;
                GlobalObjects.oLogWriterNew.LogException("DeserializeBinData", ex);
            }

            return bStatus;
        }

        /// <summary>
        /// Method to De-serialize the binary formatted file back to original format
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="oDictionary"></param>
        /// <param name="sFileName"></param>
        /// <returns></returns>
        public bool DeserializeData<TKey, TValue>(ref Dictionary<TKey, TValue> oDictionary, string sFileName)
        {
            // Reads what SerializeData wrote. A missing or unnamed file returns false quietly, and
            // the dictionary is replaced only after a successful read.
            var bStatus = false;

            try
            {
                if (!File.Exists(sFileName))
                {
                    return bStatus;
                }

                using (Stream oStream = File.Open(sFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    var oBinFormatter = new BinaryFormatter();
                    // The stored object must be exactly castable to Dictionary<TKey, TValue>; any
                    // other type throws and is logged.
                    oDictionary = (Dictionary<TKey, TValue>)oBinFormatter.Deserialize(oStream);
                }

                bStatus = true;
            }
            catch (Exception ex)
            {
                bStatus = false;
                GlobalObjects.oLogWriterNew.LogException("Decryption", ex);
            }

            return bStatus;
        }

        /// <summary>
        /// Method to initiate serialization of Dictionary to XML 
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="oSerialzeObject"></param>
        /// <param name="sFileName"></param>
        /// <returns></returns>
        public bool SerializeToXML<TKey, TValue>(Dictionary<TKey, TValue> oSerialzeObject, string sFileName)
        {
            // XmlSerializer rejects types that implement IDictionary, so the dictionary is handed
            // to cSerializableDictionary and the overload below serializes that type.
            var dictToSerialize = new cSerializableDictionary<TKey, TValue>(oSerialzeObject);
            return this.SerializeToXML(dictToSerialize, sFileName);
        }

        /// <summary>
        /// Method to serialize Dictionary to XML
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="oSerialzeObject"></param>
        /// <param name="sFileName"></param>
        /// <returns></returns>
        public bool SerializeToXML<TKey, TValue>(cSerializableDictionary<TKey, TValue> oSerialzeObject, string sFileName)
        {
            // Has no empty-path check: a null or empty name makes the StreamWriter constructor
            // throw, which is logged and returns false.
            var bStatus = false;

            try
            {
                var sPath = sFileName;

                var oSerializer = new XmlSerializer(typeof(cSerializableDictionary<TKey, TValue>));

                // StreamWriter replaces any existing file at the path.
                using (TextWriter oTxtWriter = new StreamWriter(sPath))
                {
                    oSerializer.Serialize(oTxtWriter, oSerialzeObject);
                    oTxtWriter.Close();
                    oTxtWriter.Dispose();
                }

                // Reached only after the writer is closed, so true means the whole document was
                // written.
                bStatus = true;
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("SerializeToXML", ex);
            }

            return bStatus;
        }

        /// <summary>
        /// Method to initiate deserialization of XML
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="oSerialzeObject"></param>
        /// <param name="sFileName"></param>
        /// <returns></returns>
        public bool DeserializeFromXML<TKey, TValue>(ref Dictionary<TKey, TValue> oSerialzeObject, string sFileName)
        {
            // Starts from null and lets the overload below do the file work; the caller's
            // dictionary is replaced only on success.
            cSerializableDictionary<TKey, TValue> dictDeSerialized = null;
            var bStatus = this.DeserializeFromXML(ref dictDeSerialized, sFileName);

            if (bStatus)
            {
                // The result is copied into a plain Dictionary, so callers never hold the
                // cSerializableDictionary instance.
                oSerialzeObject = new Dictionary<TKey, TValue>(dictDeSerialized);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Method to deserialize Dictionary object back to original format from XML
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="oDictObject"></param>
        /// <param name="sFileName"></param>
        /// <returns></returns>
        public bool DeserializeFromXML<TKey, TValue>(ref cSerializableDictionary<TKey, TValue> oDictObject, string sFileName)
        {
            // No File.Exists check: a missing file throws when opened, is logged, and returns
            // false with oDictObject unchanged.
            var bStatus = false;

            try
            {
                var sPath = sFileName;

                using (var reader = new StreamReader(sPath))
                {
                    // With CheckCharacters off, characters outside the XML character range are
                    // read instead of rejected, matching writers that also turn the check off.
                    var settings = new XmlReaderSettings { CheckCharacters = false };
                    using (XmlReader xmlReader = XmlReader.Create(reader, settings))
                    {
                        var serializer = new XmlSerializer(typeof(cSerializableDictionary<TKey, TValue>));

                        oDictObject = (cSerializableDictionary<TKey, TValue>)serializer.Deserialize(xmlReader);
                    }
                }

                bStatus = true;
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("DeserializeFromXML", ex);
            }

            return bStatus;
        }

        /// <summary>
        /// Method to Deserialize Xml string
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="xml"></param>
        /// <returns></returns>
        private static T DeSerializeObject<T>(string xml)
        {
            // Parses XML held in a string rather than a file; the same relaxed character check
            // applies, and with no catch here any parse or cast error reaches the caller.
            var settings = new XmlReaderSettings
            {
                CheckCharacters = false
            };

            using (var reader = new StringReader(xml))
            {
                using (var xmlReader = XmlReader.Create(reader, settings))
                {
                    var serializer = new XmlSerializer(typeof(T));
                    return (T)serializer.Deserialize(xmlReader);
                }
            }
        }

        /// <summary>
        /// Writes a sequence as XML. With Append set, items already in the file are read back and
        /// combined with the new ones before the file is rewritten.
        /// </summary>
        public bool SerializeObjToXML2<T>(
            IEnumerable<T> oSerialzeObject,
            string sFileName,
            bool Append = false)
        {
            var bStatus = false;

            try
            {
                var sPath = sFileName;

                XmlSerializer oSerializer;

                if (Append)
                {
                    // A file that is there but can't be read is left as it is, not replaced by
                    // the new items alone.
                    var temp = Enumerable.Empty<T>().ToArray();
                    // temp is a T[], so the read builds an XmlSerializer for T[]. When the file
                    // does not exist the read is skipped and temp stays empty, so appending to a
                    // new file writes just the new items.
                    if (File.Exists(sFileName) && !this.DeserializeObjectFromXML(ref temp, sFileName))
                        return bStatus;

                    // New items come first and existing ones after: a file holding [a, b] plus new
                    // [c] is rewritten as [c, a, b]. ToArray also makes the runtime type T[],
                    // matching the reader.
                    oSerialzeObject = oSerialzeObject.Concat(temp).ToArray();
                    temp = null;
                }

                // The serializer follows the runtime type of the sequence: always T[] after an
                // append, otherwise whatever the caller passed.
                oSerializer = new XmlSerializer(oSerialzeObject.GetType());

                using (var txtWriter = new StreamWriter(sPath))
                {
                    // Output is unindented and CheckCharacters is off, so values containing
                    // characters XML forbids are written instead of throwing.
                    using (XmlWriter xmlWriter = XmlWriter.Create(
                        txtWriter,
                        new XmlWriterSettings { Indent = false, NewLineOnAttributes = false, CheckCharacters = false }))
                    {
                        oSerializer.Serialize(xmlWriter, oSerialzeObject);
                    }
                }

                bStatus = true;
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("DeserializeObjectFromXMLColl", ex);
            }

            return bStatus;
        }

        /// <summary>
        /// Writes one object as XML. A null or empty name returns false without touching the disk.
        /// </summary>
        public bool SerializeObjToXML<T>(T oSerialzeObject, string sFileName, bool bCompress = true)
        {
            var bStatus = false;

            try
            {
                var sPath = sFileName;

                if (string.IsNullOrEmpty(sPath))
                {
                    return bStatus;
                }

                // Uses the runtime type, so a derived object is written with its own members; a
                // null object throws here and is logged as a failure.
                var oSerializer = new XmlSerializer(oSerialzeObject.GetType());

                using (var txtWriter = new StreamWriter(sPath))
                {
                    // bCompress defaults to true, giving compact output with character checking
                    // off. With false the output is indented, attributes go on new lines and
                    // checking is on, so a forbidden character throws and the method returns
                    // false.
                    using (XmlWriter xmlWriter = XmlWriter.Create(
                        txtWriter,
                        new XmlWriterSettings { Indent = !bCompress, NewLineOnAttributes = !bCompress, CheckCharacters = !bCompress }))
                    {
                        oSerializer.Serialize(xmlWriter, oSerialzeObject);
                    }
                }

                bStatus = true;
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException("SerializeObjToXML", ex);
            }

            return bStatus;
        }

        /// <summary>
        /// Returns an array of T: empty when the file is missing, which is not logged, or when
        /// reading fails, which is logged. Callers cannot tell the two cases apart.
        /// </summary>
        public IEnumerable<T> DeserializeObjectFromXMLColl<T>(string sFileName)
        {
            var xmlTypeCollection = Enumerable.Empty<T>().ToArray();
            try
            {
                if (!File.Exists(sFileName))
                {
                    return xmlTypeCollection;
                }

                var sPath = sFileName;

                using (TextReader txtReader = new StreamReader(sPath))
                {
                    var settings = new XmlReaderSettings { CheckCharacters = false };
                    using (XmlReader xmlReader = XmlReader.Create(txtReader, settings))
                    {
                        // The serializer is built for T[], taken from the empty array's type.
                        var xRead = new XmlSerializer(xmlTypeCollection.GetType());
                        xmlTypeCollection = (T[])xRead.Deserialize(xmlReader);
                    }
                }
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException($"Error While Reading XML : {sFileName}", ex);
            }

            return xmlTypeCollection;
        }

        /// <summary>
        /// Reads a file into any XmlSerializer-compatible type. A missing file returns false
        /// without logging, and oDictObject changes only after a successful read;
        /// SerializeObjToXML2 calls it with T as an array.
        /// </summary>
        public bool DeserializeObjectFromXML<T>(ref T oDictObject, string sFileName)
        {
            var bStatus = false;

            try
            {
                if (!File.Exists(sFileName))
                {
                    return bStatus;
                }

                var sPath = sFileName;

                using (var reader = new StreamReader(sPath))
                {
                    var settings = new XmlReaderSettings { CheckCharacters = false };

                    using (XmlReader xmlReader = XmlReader.Create(reader, settings))
                    {
                        // The serializer is built from the declared T rather than the current
                        // value's type, so this works even when oDictObject is null.
                        var serializer = new XmlSerializer(typeof(T));

                        oDictObject = (T)serializer.Deserialize(xmlReader);
                    }
                }

                bStatus = true;
            }
            catch (Exception ex)
            {
                GlobalObjects.oLogWriterNew.LogException($"Error While Reading XML : {sFileName}", ex);
            }

            return bStatus;
        }
    }

    #endregion
}
