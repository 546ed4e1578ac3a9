/*
 * Reads and writes files under Unity's persistent data path by plain file name, as
 * binary-formatted objects, text, raw bytes or JSON. JSON is written with the first parser and
 * read back with the second, polymorphic one. Byte and text reads try up to three times, sleeping
 * one second on the calling thread after each of the first two I/O failures, and log the third
 * failure. The text, byte and JSON methods log I/O failures and return null, empty or default
 * values; the binary methods catch nothing.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using UnityEngine;

namespace DalleMex.Libraries.Backend
{
    public class FileStorage : IFileStorage
    {
        private readonly IJsonParser _jsonParser;
        private readonly IJsonParser _polymorphJsonParser;

        public FileStorage(IJsonParser jsonParser, IJsonParser polymorphJsonParser)
        {
            _jsonParser = jsonParser;
            _polymorphJsonParser = polymorphJsonParser;
        }

        public void SaveBinary(object data, string fileName)
        {
            BinaryFormatter bf = new BinaryFormatter();
            // File.Create overwrites any existing file with that name.
            FileStream file = File.Create(Application.persistentDataPath + "/" + fileName);
            bf.Serialize(file, data);
            file.Close();
        }

        public bool Lookup(string fileName)
        {
            string path = Application.persistentDataPath + "/" + fileName;
            return File.Exists(path);
        }

        /// <summary>
        /// Returns null when the file does not exist. A file that is present is deserialized with
        /// BinaryFormatter and returned as an object for the caller to cast.
        /// </summary>
        public static object LoadBinary(string fileName)
        {
            string path = Application.persistentDataPath + "/" + fileName;
            object data = null;

            if (File.Exists(path))
            {
                BinaryFormatter bf = new BinaryFormatter();
                FileStream file = File.Open(path, FileMode.OpenOrCreate);

                data = bf.Deserialize(file);
                file.Close();
            }

            return data;
        }

        public void Delete(string fileName)
        {
            string path = Application.persistentDataPath + "/" + fileName;

            // Deleting a file that does not exist does nothing.
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        public void SaveTxt(string fileName, string data)
        {
            string path = Application.persistentDataPath + "/" + fileName;
            try
            {
                File.WriteAllText(path, data);
            }
            catch (IOException ex)
            {
                // Only IOException is caught and logged; any other exception from the write
                // reaches the caller.
                Log.Error("Write IOException: " + path + ", " + ex.Message);
            }
        }
        
        public void SaveBytes(string fileName, byte[] data)
        {
            string path = Application.persistentDataPath + "/" + fileName;
            try
            {
                File.WriteAllBytes(path, data);
            }
            catch (IOException ex)
            {
                // Only IOException is caught and logged; any other exception from the write
                // reaches the caller.
                Log.Error("Write IOException: " + path + ", " + ex.Message);
            }
        }
        
        public byte[] LoadBytes(string fileName)
        {
            string path = Application.persistentDataPath + "/" + fileName;

            byte[] data = null;
            if (File.Exists(path))
            {
                // requestCount is the pause in milliseconds between tries. With three tries, a
                // file that stays locked costs two one-second waits before the error is logged and
                // null is returned.
                int requestCount = 1000;
                int maxRequests = 3;
                for (int i = 1; i <= maxRequests; i++)
                {
                    try
                    {
                        data = File.ReadAllBytes(path);
                        break;
                    }
                    catch (IOException ex)
                    {
                        if (i < maxRequests)
                        {
                            Thread.Sleep(requestCount);
                        }
                        else
                        {
                            Log.Error("Read IOException: " + path + ", " + ex.Message);
                            break;
                        }
                    }
                }
            }

            // Null means the file was missing or could not be read.
            return data;
        }

        public void SaveJson(string fileName, object data)
        {
            string dataJson = string.Empty;
            try
            {
                dataJson = _jsonParser.SerializeObject(data);
            }
            catch (Exception ex)
            {
                Log.Error("Serialize error " + fileName + ": " + ex.Message);
            }

            // If the serializer fails or produces empty output, nothing is written and any
            // existing file keeps its old content.
            if (!string.IsNullOrEmpty(dataJson))
            {
                SaveTxt(fileName, dataJson);
            }
        }

        public T LoadJson<T>(string fileName)
        {
            string path = Application.persistentDataPath + "/" + fileName;

            string text = string.Empty;
            if (File.Exists(path))
            {
                int maxRequests = 3;
                for (int i = 1; i <= maxRequests; i++)
                {
                    try
                    {
                        text = File.ReadAllText(path);
                        break;
                    }
                    catch (IOException ex)
                    {
                        if (i < maxRequests)
                        {
                            Thread.Sleep(1000);
                        }
                        else
                        {
                            Log.Error("Read IOException: " + path + ", " + ex.Message);
                            break;
                        }
                    }
                }
            }

            T data = default;
            // An empty file and a missing file are treated the same way here, and both yield
            // default(T), which is null for classes. A parse failure is logged and also yields
            // default(T).
            if (text != string.Empty)
            {
                try
                {
                    // Reading uses the polymorphic parser, while SaveJson writes with the plain
                    // one.
                    data = _polymorphJsonParser.DeserializeObject<T>(text);
                }
                catch (Exception ex)
                {
                    Log.Error("Parse error: " + path + ", " + ex.Message);
                }
            }

            return data;
        }

        /// <summary>
        /// Returns the raw text, or an empty string when the file is missing or unreadable, using
        /// the same three-try loop as the other readers.
        /// </summary>
        public string LoadJson(string fileName)
        {
            string path = Application.persistentDataPath + "/" + fileName;

            string text = string.Empty;
            if (File.Exists(path))
            {
                int maxRequests = 3;
                for (int i = 1; i <= maxRequests; i++)
                {
                    try
                    {
                        text = File.ReadAllText(path);
                        break;
                    }
                    catch (IOException ex)
                    {
                        if (i < maxRequests)
                        {
                            Thread.Sleep(1000);
                        }
                        else
                        {
                            Log.Error("Read IOException: " + path + ", " + ex.Message);
                            break;
                        }
                    }
                }
            }

            return text;
        }
    }
}
