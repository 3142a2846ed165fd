/*
 * Converts strings to and from GZip-compressed bytes, using UTF-8 text encoding and
 * Unity.IO.Compression's GZipStream.
 */
using System.IO;
using System.Text;
using UnityEngine;

public static class StringZipper {

    /**
         * Compresses the string.
         */

    public static byte[] Zip(string str) {
        var bytes = Encoding.UTF8.GetBytes(str);

        using (var msi = new MemoryStream(bytes))
        using (var mso = new MemoryStream()) {
            // The GZip stream is disposed before ToArray, so its final compressed block is written
            // out first. MemoryStream.ToArray still works after the stream is closed.
            using (var gs = new Unity.IO.Compression.GZipStream(mso, Unity.IO.Compression.CompressionMode.Compress)) {
                CopyTo(msi, gs);
            }

            return mso.ToArray();
        }
    }

    /**
     * Decompresses the ghost
     */

    public static string Unzip(byte[] bytes) {
        using (var msi = new MemoryStream(bytes))
        using (var mso = new MemoryStream()) {
            using (var gs = new Unity.IO.Compression.GZipStream(msi, Unity.IO.Compression.CompressionMode.Decompress)) {
                // Decompresses the input fully into mso before decoding the bytes as UTF-8.
                CopyTo(gs, mso);
            }

            string retVal = string.Empty;

            var decompressedGhostBytesArray = mso.ToArray();

            retVal = Encoding.UTF8.GetString(decompressedGhostBytesArray);

            return retVal;
        }
    }

    /// <summary>
    /// Copies in 4096-byte chunks until Read returns 0, which marks the end of the source.
    /// </summary>
    static void CopyTo(Stream src, Stream dest) {
        byte[] bytes = new byte[4096];

        int cnt;

        while ((cnt = src.Read(bytes, 0, bytes.Length)) != 0) {
            dest.Write(bytes, 0, cnt);
        }
    }

}
