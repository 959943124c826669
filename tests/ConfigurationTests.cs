/*
 * Checks that ConfigurationManager keeps a configuration across a save and a load. A configuration
 * given to the converter and saved comes back by its key from the static LoadConfiguration, the
 * EncryptableProperty value is absent from the file text, and the RuntimeOnlyProperty value is not
 * restored. The second test covers a missing file, a file that is not a configuration, and lookups
 * of an absent key or of a type that is not a configuration. Both tests write the one file at
 * ConfigurationFilePath, so the shared xUnit collection stops them running alongside other tests
 * that use that file.
 */
using System;
using System.IO;
using System.Text;
using Garrino.DALVOBEX.Aggregator.Configuration;
using Garrino.DALVOBEX.Aggregator.Configuration.Exceptions;
using Garrino.DALVOBEX.Aggregator.Public.Attributes;
using Xunit;

namespace BackEnd.Tests
{
    public class SampleConfiguration : Garrino.DALVOBEX.Aggregator.Public.BaseTypes.Configuration
    {
        /// <summary>
        /// The converter stores this configuration under this key and finds it by the same key, so
        /// both tests look it up with it.
        /// </summary>
        public static readonly Guid Key = new Guid("0C8E2D4A-58B1-4F0E-9A7C-2B3D4E5F6071");

        public override Guid ConfigurationKey
        {
            get { return Key; }
        }

        public string UserName { get; set; }

        [EncryptableProperty]
        public string Password { get; set; }

        [RuntimeOnlyProperty]
        public string Session { get; set; }
    }

    /// <summary>
    /// The configuration file lives where 003 puts it; these tests share that one file.
    /// </summary>
    [Collection("Configuration file")]
    public class ConfigurationTests
    {
        [Fact]
        public void SavedConfigurationLoadsAgainWithItsEncryptedPassword()
        {
            var manager = new ConfigurationManager();
            // The configuration reaches the file only through the converter followed by
            // SaveConfiguration. The check below then reads the file from disk through a new
            // manager, not through this one.
            manager.GetConverter().UpdateConfigurationManager(
                new SampleConfiguration { UserName = "editor", Password = "s3cret-word", Session = "abc" });
            manager.SaveConfiguration();

            // Reads the raw file bytes. The user name must be present in plain text, but the
            // encryptable password must not be.
            var fileText = Encoding.UTF8.GetString(File.ReadAllBytes(ConfigurationManager.ConfigurationFilePath));
            Assert.DoesNotContain("s3cret-word", fileText);
            Assert.Contains("editor", fileText);

            var loaded = (SampleConfiguration)ConfigurationManager.LoadConfiguration().GetConverter()
                .LoadConfigurationByKey(SampleConfiguration.Key, typeof(SampleConfiguration));
            Assert.Equal("editor", loaded.UserName);
            Assert.Equal("s3cret-word", loaded.Password);
            // Session carries RuntimeOnlyProperty, so the "abc" set before saving is not written
            // and comes back null.
            Assert.Null(loaded.Session);
        }

        [Fact]
        public void MissingOrBrokenFilesAndUnknownKeysAreReported()
        {
            // Saving first makes sure the file exists, so the Delete that follows leaves none,
            // whatever earlier tests left behind.
            new ConfigurationManager().SaveConfiguration();
            File.Delete(ConfigurationManager.ConfigurationFilePath);
            Assert.Throws<ConfigurationNotFoundException>(() => ConfigurationManager.LoadConfiguration());

            // A file that is not a configuration loads without throwing, and the loader removes
            // it. The manager it returns holds no configuration, so the key lookup below fails.
            File.WriteAllText(ConfigurationManager.ConfigurationFilePath, "not a configuration");
            var manager = ConfigurationManager.LoadConfiguration();
            Assert.False(File.Exists(ConfigurationManager.ConfigurationFilePath));

            Assert.Throws<ConfigurationNotFoundException>(() =>
                manager.GetConverter().LoadConfigurationByKey(SampleConfiguration.Key, typeof(SampleConfiguration)));
            // A type that is not a Configuration is refused with ArgumentException even before the
            // key is found.
            Assert.Throws<ArgumentException>(() =>
                manager.GetConverter().LoadConfigurationByKey(SampleConfiguration.Key, typeof(string)));
        }
    }
}
