using System.IO;

using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;
using Microsoft.Extensions.Logging;

namespace xCommons.Extensions
{
    public static class XHttpContextExtensions
    {
        /// <summary>
        /// Reads the whole upload into memory. The length comes from a second stream and is cast to
        /// int.
        /// </summary>
        public static byte[] ToByteArray(this IFormFile source)
        {
            byte[] data;
            using (var br = new BinaryReader(source.OpenReadStream()))
            {
                var _length = (int)source.OpenReadStream().Length;
                data = br.ReadBytes(_length);
            }
            return data;
        }
    }
}
