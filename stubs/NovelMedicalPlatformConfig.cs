// Stand-in for the workstation's platform config and network-disk connector: reads NovelMedicalPlatformConfig.xml beside the binaries.
using System;
using System.Globalization;
using System.IO;
using System.Xml;
using NovelMedicalPlatformConfigNS;

namespace NovelMedicalPlatformConfigNS
{
    public class NovelMedicalPlatformConfig
    {
        static NovelMedicalPlatformConfig m_instance;
        XmlDocument m_configDoc = new XmlDocument();

        NovelMedicalPlatformConfig()
        {
            m_configDoc.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "NovelMedicalPlatformConfig.xml"));
        }

        public static NovelMedicalPlatformConfig Instance()
        {
            if (null == m_instance)
            {
                m_instance = new NovelMedicalPlatformConfig();
            }
            return m_instance;
        }

        /// <summary>
        /// strKey为元素路径，如 A\\B\\C
        /// </summary>
        public string GetConfigValue(string strKey)
        {
            return m_configDoc.SelectSingleNode(strKey.Replace('\\', '/')).InnerText;
        }

        public double GetConfigValueDouble(string strKey)
        {
            return double.Parse(GetConfigValue(strKey), CultureInfo.InvariantCulture);
        }
    }
}

namespace NovelNetConnectorNS
{
    public static class NetworkConnection
    {
        public static string GetServerPath()
        {
            return Path.GetFullPath(NovelMedicalPlatformConfig.Instance().GetConfigValue("SystemConfig\\NetworkConfig\\NetworkDiskPath"));
        }
    }
}
