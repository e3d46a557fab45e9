using System;
using System.IO;
using System.Threading.Tasks;
using Abp.Dependency;

namespace WePlatform.CommonManager.AttachFiles
{
    /// <summary>
    /// 附件服务：把上传的文件存到程序目录下
    /// </summary>
    public class AttachFileManager : ITransientDependency
    {
        /// <summary>
        /// Writes the base64 content to {program folder}/{filePath}/{fileName}.{fileExt} and returns that path
        /// relative to the program folder.
        /// </summary>
        public async Task<string> FileUpload(string fileInfo, string filePath, string fileName, string fileExt)
        {
            var relativePath = $"{filePath}/{fileName}.{fileExt}";
            Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + filePath);
            await File.WriteAllBytesAsync(AppDomain.CurrentDomain.BaseDirectory + relativePath, Convert.FromBase64String(fileInfo));
            return relativePath;
        }
    }
}
