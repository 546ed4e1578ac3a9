/*
 * Tests FileStorage's JSON files and the login-token and device-id storages built on it. New
 * storage objects over the same FileStorage stand in for a restart of the game.
 */
using System.IO;
using DalleMex.Libraries.Backend;
using UnityEngine;
using Xunit;

namespace DalleMex.Tests.Library
{
    public class FileStorageTests
    {
        private readonly FileStorage _storage;

        public FileStorageTests()
        {
            // Each test gets its own new temp folder as the persistent data path, and it is set
            // before the storage is made.
            Application.persistentDataPath = Directory.CreateTempSubdirectory("dallemex").FullName;
            _storage = new FileStorage(new JsonParser(), new JsonParserPolymorph());
        }

        [Fact]
        public void SavedJsonLoadsBackAndAMissingFileLoadsAsNothing()
        {
            _storage.SaveJson("token.json", new LoginTokenStorageData { LoginToken = "abc" });

            Assert.Equal("abc", _storage.LoadJson<LoginTokenStorageData>("token.json").LoginToken);
            // A missing file gives null through the typed LoadJson and an empty string through the
            // untyped one.
            Assert.Null(_storage.LoadJson<LoginTokenStorageData>("missing.json"));
            Assert.Equal(string.Empty, _storage.LoadJson("missing.json"));
        }

        [Fact]
        public void StoragesKeepTheirValuesAcrossStarts()
        {
            var tokens = new LoginTokenStorage(_storage);
            tokens.Init();
            tokens.SaveLoginToken("token-1");
            var devices = new DalleMex.Libraries.Backend.DeviceIdStorage(_storage);
            devices.Init();
            devices.SaveDeviceId("device-1");

            // These values must come back through the files, since these are new instances that
            // share only the FileStorage.
            var tokensAfterRestart = new LoginTokenStorage(_storage);
            tokensAfterRestart.Init();
            var devicesAfterRestart = new DalleMex.Libraries.Backend.DeviceIdStorage(_storage);
            devicesAfterRestart.Init();
            string token = tokensAfterRestart.GetLoginToken();
            // The expiry is written out too, so a storage made after it reads an empty token.
            tokensAfterRestart.ExpireLoginToken();
            var tokensAfterExpiry = new LoginTokenStorage(_storage);
            tokensAfterExpiry.Init();

            Assert.Equal("token-1", token);
            Assert.Equal("device-1", devicesAfterRestart.GetDeviceId());
            Assert.Equal(string.Empty, tokensAfterExpiry.GetLoginToken());
        }
    }
}
