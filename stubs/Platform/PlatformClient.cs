// Stand-in for the platform server client (Brivono.Socket.AOIClient) and the generated protocol
// type Brivono.Client.Proto.InspectService, written for this program. The real client talks to the
// platform's file store over a socket; this one keeps the store in a local folder that the
// settings name (platformDir): a file lives at <folder>/<materialID>/<subfolder>/<fileName>.
using System;
using System.Collections.Generic;
using System.IO;

namespace Brivono.Client.Proto
{
    public static class InspectService
    {
        /// <summary>
        /// 检测工位，从1开始
        /// </summary>
        public enum InspectPos
        {
            Pos1 = 1,
            Pos2 = 2,
            Pos3 = 3,
            Pos4 = 4,
        }
    }
}

namespace Brivono.Socket.AOIClient
{
    public class PlatformSocketClient
    {
        public static PlatformSocketClient Instance { get; } = new PlatformSocketClient();

        /// <summary>
        /// 文件库所在文件夹；为空表示未连接
        /// </summary>
        public string StoreDir { get; private set; }

        public bool Connect(string storeDir)
        {
            StoreDir = string.IsNullOrEmpty(storeDir) ? null : storeDir;
            return StoreDir != null && Directory.Exists(StoreDir);
        }
    }

    public class BlobData
    {
        public byte[] Content;
    }

    public class BlobResult
    {
        public bool IsSuccess;
        public string Message = "";
        public List<BlobData> Datas = new List<BlobData>();
    }

    public static class PlatformSocketHandler
    {
        /// <summary>
        /// A missing file is a successful answer with no data; only an unreachable store fails.
        /// </summary>
        public static BlobResult GetBlobConfigByName(PlatformSocketClient client, string materialID, string fileName, string folder)
        {
            var result = new BlobResult();
            if (client.StoreDir == null || !Directory.Exists(client.StoreDir))
            {
                result.Message = "平台未连接";
                return result;
            }
            result.IsSuccess = true;
            string path = Path.Combine(client.StoreDir, materialID, folder, fileName);
            if (File.Exists(path))
            {
                result.Datas.Add(new BlobData { Content = File.ReadAllBytes(path) });
            }
            return result;
        }

        public static BlobResult UploadBlobConfig(PlatformSocketClient client, string materialID, string fileName, string folder, byte[] content)
        {
            var result = new BlobResult();
            try
            {
                if (client.StoreDir == null || !Directory.Exists(client.StoreDir))
                {
                    result.Message = "平台未连接";
                    return result;
                }
                string dir = Path.Combine(client.StoreDir, materialID, folder);
                Directory.CreateDirectory(dir);
                File.WriteAllBytes(Path.Combine(dir, fileName), content);
                result.IsSuccess = true;
            }
            catch (Exception ex)
            {
                result.Message = ex.Message;
            }
            return result;
        }
    }
}
