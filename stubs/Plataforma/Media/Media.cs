// Stand-in for Plugin.Media (not served here): camera and gallery give a small blank JPEG written where the
// phone would keep it, with /tmp in place of /storage: /tmp/emulated/0/Android/data/<app>/files/Pictures/<Directory>/<file>.jpg
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize { Small, MaxWidthHeight }

    public enum CameraDevice { Rear }

    public class PickMediaOptions
    {
        public PhotoSize PhotoSize { get; set; }
    }

    public class StoreCameraMediaOptions
    {
        public string Directory { get; set; }
        public bool SaveToAlbum { get; set; }
        public int CompressionQuality { get; set; }
        public int CustomPhotoSize { get; set; }
        public PhotoSize PhotoSize { get; set; }
        public int MaxWidthHeight { get; set; }
        public CameraDevice DefaultCamera { get; set; }
    }

    public class MediaFile : IDisposable
    {
        public MediaFile(string path) { Path = path; }

        public string Path { get; }

        public Stream GetStream() => File.OpenRead(Path);

        public void Dispose()
        {
        }
    }
}

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static Medios Current { get; } = new Medios();
    }

    public class Medios
    {
        /// <summary>
        /// Fixed true, unlike Plugin.Media, which checks the device.
        /// </summary>
        public bool IsCameraAvailable => true;
        public bool IsTakePhotoSupported => true;
        public bool IsPickPhotoSupported => true;

        /// <summary>
        /// Every option but Directory is ignored, so no resizing, compression or album saving
        /// happens as it would with Plugin.Media.
        /// </summary>
        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options) => Task.FromResult(GuardarFoto(options.Directory));

        /// <summary>
        /// Always returns a file. Plugin.Media returns null when the user cancels the picker.
        /// </summary>
        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null) => Task.FromResult(GuardarFoto("Galeria"));

        static MediaFile GuardarFoto(string directorio)
        {
            var app = Xamarin.Forms.Application.Current?.GetType().Assembly.GetName().Name ?? "SolreLio";
            var carpeta = "/tmp/emulated/0/Android/data/" + app + "/files/Pictures/" + directorio;
            Directory.CreateDirectory(carpeta);
            var ruta = carpeta + "/IMG_" + DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + ".jpg";
            File.WriteAllBytes(ruta, JpegBlanco());
            return new MediaFile(ruta);
        }

        // A white 8x8 grayscale baseline JPEG: quantization all 1, one Huffman code per table,
        // a single block whose DC is 8 * (255 - 128) = 1016 (category 10) followed by end of block.
        static byte[] JpegBlanco()
        {
            var b = new List<byte> { 0xFF, 0xD8, 0xFF, 0xDB, 0x00, 0x43, 0x00 };
            b.AddRange(Enumerable.Repeat((byte)1, 64));
            b.AddRange(new byte[] { 0xFF, 0xC0, 0x00, 0x0B, 0x08, 0x00, 0x08, 0x00, 0x08, 0x01, 0x01, 0x11, 0x00 });
            foreach (var (clase, simbolo) in new[] { ((byte)0x00, (byte)0x0A), ((byte)0x10, (byte)0x00) })
            {
                b.AddRange(new byte[] { 0xFF, 0xC4, 0x00, 0x14, clase, 0x01 });
                b.AddRange(new byte[15]);
                b.Add(simbolo);
            }
            b.AddRange(new byte[] { 0xFF, 0xDA, 0x00, 0x08, 0x01, 0x01, 0x00, 0x00, 0x3F, 0x00 });
            // Bits: 0 (DC code), 1111111000 (1016), 0 (EOB code), padded with ones.
            b.AddRange(new byte[] { 0x7F, 0x0F, 0xFF, 0xD9 });
            return b.ToArray();
        }
    }
}
