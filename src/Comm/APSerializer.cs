/*
 * Saves and loads objects as XML files with XmlSerializer, copies folders recursively, and
 * deep-copies an object by serializing it to memory and reading it back. Files are written as
 * UTF-8 without a byte order mark and read as UTF-8.
 */
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace Brivono.Algorithm.Comm
{
    /// <summary>
    /// XML 序列化
    /// </summary>
    public static class APSerializer
    {
        public static void XmlSerialize<T>(T obj, string path)
        {
            // False overwrites any existing file instead of appending to it.
            using (var writer = new StreamWriter(path, false, new UTF8Encoding(false)))
            {
                new XmlSerializer(typeof(T)).Serialize(writer, obj);
            }
        }

        public static T XmlDeserialize<T>(string path)
        {
            using (var reader = new StreamReader(path, Encoding.UTF8))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }
    }

    /// <summary>
    /// 文件夹拷贝与对象深拷贝
    /// </summary>
    public static class DeepCopyHelper
    {
        public static void CopyFolder(string source, string dest)
        {
            Directory.CreateDirectory(dest);
            foreach (var file in Directory.GetFiles(source))
            {
                // Existing files in dest are overwritten, while files present only in dest remain;
                // the recursion below mirrors each subfolder.
                File.Copy(file, Path.Combine(dest, Path.GetFileName(file)), true);
            }
            foreach (var dir in Directory.GetDirectories(source))
            {
                CopyFolder(dir, Path.Combine(dest, Path.GetFileName(dir)));
            }
        }

        public static T DeepCopyWithXmlSerializer<T>(T obj)
        {
            var serializer = new XmlSerializer(typeof(T));
            using (var ms = new MemoryStream())
            {
                serializer.Serialize(ms, obj);
                // The stream is rewound before reading. The copy holds only what XmlSerializer
                // writes, so [XmlIgnore] members such as ConfigInfo.products come back at their
                // defaults.
                ms.Position = 0;
                return (T)serializer.Deserialize(ms);
            }
        }
    }
}
