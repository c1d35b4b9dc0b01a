using System.IO;

using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;
using Microsoft.Extensions.Logging;

namespace xCommons.Extensions
{
    public static class XHttpContextExtensions
    {
        /// <summary>
        /// Reads the whole upload into memory. The stream's length is cast to int.
        /// </summary>
        public static byte[] ToByteArray(this IFormFile source)
        {
            byte[] data;
            using (var br = new BinaryReader(source.OpenReadStream()))
            {
                var _length = (int)br.BaseStream.Length;
                data = br.ReadBytes(_length);
            }
            return data;
        }
    }
}
