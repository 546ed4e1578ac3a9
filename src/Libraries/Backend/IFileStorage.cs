/*
 * Declares access to files by name in binary, text, raw-byte and JSON forms, with an existence
 * check and deletion.
 */
namespace DalleMex.Libraries.Backend
{
    /// <summary>
    /// Files in the application's persistent folder.
    /// </summary>
    public interface IFileStorage
    {
        void SaveBinary(object data, string fileName);

        bool Lookup(string fileName);

        void Delete(string fileName);

        /// <summary>
        /// SaveTxt takes the file name first, while SaveBinary takes the data first.
        /// </summary>
        void SaveTxt(string fileName, string data);

        void SaveBytes(string fileName, byte[] data);

        byte[] LoadBytes(string fileName);

        void SaveJson(string fileName, object data);

        T LoadJson<T>(string fileName);

        string LoadJson(string fileName);
    }
}
