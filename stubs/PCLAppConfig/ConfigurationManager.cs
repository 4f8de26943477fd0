// Stand-in for PCLAppConfig: reads <appSettings> of the App.config beside the entry assembly.
using System.Collections.Specialized;
using System.IO;
using System.Xml.Linq;

namespace PCLAppConfig
{
    public static class ConfigurationManager
    {
        /// <summary>
        /// Empty until Initialise; values may also be set in place.
        /// </summary>
        public static NameValueCollection AppSettings { get; private set; } = new NameValueCollection();

        public static void Initialise(Stream configStream)
        {
            var settings = new NameValueCollection();
            if (configStream != null)
            {
                using (configStream)
                {
                    var appSettings = XDocument.Load(configStream).Root?.Element("appSettings");
                    if (appSettings != null)
                        foreach (var add in appSettings.Elements("add"))
                            settings[(string)add.Attribute("key")] = (string)add.Attribute("value");
                }
            }
            AppSettings = settings;
        }
    }
}

namespace PCLAppConfig.FileSystemStream
{
    public static class PortableStream
    {
        /// <summary>
        /// The App.config beside the entry assembly, or null when there is none.
        /// </summary>
        public static Stream Current
        {
            get
            {
                var path = Path.Combine(System.AppContext.BaseDirectory, "App.config");
                return File.Exists(path) ? File.OpenRead(path) : null;
            }
        }
    }
}
