using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class UtilityTests
    {
        [Theory]
        [InlineData("")]
        [InlineData("Zürich – 東京 ✓")]
        [InlineData(null)]
        public void StringZipperRoundTripsTextAsGzip(string text)
        {
            text = text ?? string.Concat(Enumerable.Range(0, 5000).Select(i => "line " + i + " – ü\n"));
            byte[] zipped = StringZipper.Zip(text);

            Assert.Equal(text, StringZipper.Unzip(zipped));
            using (var reader = new StreamReader(new GZipStream(new MemoryStream(zipped), CompressionMode.Decompress)))
            {
                Assert.Equal(text, reader.ReadToEnd());
            }
        }

        [Theory]
        [InlineData(0f, 0f, 4f, 0f, 4f, 4f, 0f, 4f)]
        [InlineData(0f, 0f, 0f, 4f, 4f, 4f, 4f, 0f)]
        [InlineData(0f, 0f, 4f, 0f, 4f, 1f, 1f, 1f, 1f, 4f, 0f, 4f)]
        [InlineData(0f, 4f, 1f, 4f, 1f, 1f, 4f, 1f, 4f, 0f, 0f, 0f)]
        [InlineData(0f, 0f, 4f, 0f)]
        public void TriangulatorCoversPolygonOfEitherWindingWithClockwiseTriangles(params float[] xy)
        {
            Vector2[] points = Enumerable.Range(0, xy.Length / 2).Select(i => new Vector2(xy[2 * i], xy[2 * i + 1])).ToArray();
            int[] indices = new Triangulator(points).Triangulate();

            Assert.Equal(3 * Math.Max(0, points.Length - 2), indices.Length);
            float covered = 0f;
            for (int i = 0; i < indices.Length; i += 3)
            {
                float area = Area(points[indices[i]], points[indices[i + 1]], points[indices[i + 2]]);
                Assert.True(area < 0f, "a triangle is not clockwise");
                covered -= area;
            }
            Assert.Equal(Math.Abs(Area(points)), covered, 3);
        }

        private static float Area(params Vector2[] p)
        {
            return Enumerable.Range(0, p.Length).Sum(i => p[i].x * p[(i + 1) % p.Length].y - p[(i + 1) % p.Length].x * p[i].y) / 2f;
        }
    }
}
