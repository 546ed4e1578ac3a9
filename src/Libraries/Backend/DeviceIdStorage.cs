/*
 * Keeps the device id in a JSON file in persistent storage; Init loads it once and every save
 * writes it back. Init must run before the other methods, because they read the loaded data.
 */
using System;

namespace DalleMex.Libraries.Backend
{
    [Serializable]
    public class DeviceIdStorageData
    {
        public string DeviceId = string.Empty;
    }

    public class DeviceIdStorage : IDeviceIdStorage
    {
        private const string FILENAME = "DeviceIdStorage.json";

        private DeviceIdStorageData _data;
        private readonly IFileStorage _fileStorage;

        public DeviceIdStorage(IFileStorage fileStorage)
        {
            _fileStorage = fileStorage;
        }

        public void Init()
        {
            _data = _fileStorage.LoadJson<DeviceIdStorageData>(FILENAME);
            // A missing, unreadable or unparsable file makes LoadJson return null, so a fresh
            // record with an empty id is used.
            if (_data == null)
            {
                _data = new DeviceIdStorageData();
            }
        }

        public string GetDeviceId()
        {
            // A null id and an empty id both come back as an empty string.
            if (!string.IsNullOrEmpty(_data.DeviceId))
            {
                return _data.DeviceId;
            }

            return string.Empty;
        }

        public void SaveDeviceId(string deviceId)
        {
            _data.DeviceId = deviceId;
            _fileStorage.SaveJson(FILENAME, _data);
        }
    }
}
