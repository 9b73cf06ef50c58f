// Stand-in for LeoJHarris.FilePicker (not served here): the file whose path the user types as one line of
// standard input; end of input gives null.
using System;
using System.IO;
using System.Threading.Tasks;

namespace LeoJHarris.FilePicker
{
    public static class CrossFilePicker
    {
        public static SelectorArchivos Current { get; } = new SelectorArchivos();
    }

    public class SelectorArchivos
    {
        public Task<FileData> PickFileAsync()
        {
            Console.WriteLine("[archivo] ruta del archivo:");
            var ruta = Console.In.ReadLine();
            if (ruta == null)
                return Task.FromResult<FileData>(null);
            return Task.FromResult(new FileData { FileName = Path.GetFileName(ruta), DataArray = File.ReadAllBytes(ruta) });
        }
    }

    public class FileData
    {
        public string FileName { get; set; }
        public byte[] DataArray { get; set; }
    }
}
