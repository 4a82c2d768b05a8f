// Stand-in for the workstation's common message definitions: the data that flows between activities, and its XML serializer.
using System;
using System.IO;
using System.Xml.Serialization;

namespace NovelCommonMessageDefineNS
{
    public enum eDataSourceType
    {
        eDataSourceType_RegisterDTO
    }

    public class NovelDataType
    {
        public eDataSourceType DataSourceType;
    }

    public class NovelDataSource
    {
        public NovelDataType DataType;
        public object DataBody;
    }

    public class xml_serializer_manager
    {
        public void serialize_to_xml(string strPath, object obj)
        {
            using (StreamWriter writer = new StreamWriter(strPath))
            {
                new XmlSerializer(obj.GetType()).Serialize(writer, obj);
            }
        }

        public object deserialize_from_xml(string strPath, Type type)
        {
            using (StreamReader reader = new StreamReader(strPath))
            {
                return new XmlSerializer(type).Deserialize(reader);
            }
        }
    }
}
