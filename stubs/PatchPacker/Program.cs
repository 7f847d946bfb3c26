// Stand-in for the packaging tool that makes patch exes: zips a patch folder and appends it to
// UpdatePatch.exe, followed by the zip's length as a little-endian Int32.
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace PatchPacker
{
    public static class Program
    {
        /// <summary>
        /// PatchPacker.exe UPDATEPATCH_EXE PATCH_FOLDER OUTPUT_EXE
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.Error.WriteLine("usage: PatchPacker.exe UpdatePatch.exe PATCH_FOLDER OUTPUT.exe");
                return 1;
            }
            Pack(args[0], args[1], args[2]);
            return 0;
        }

        public static void Pack(string exeFile, string patchFolder, string outputFile)
        {
            string zipFile = Path.GetTempFileName();
            new FastZip().CreateZip(zipFile, patchFolder, true, null);
            byte[] zip = File.ReadAllBytes(zipFile);
            File.Delete(zipFile);

            using (BinaryWriter writer = new BinaryWriter(File.Create(outputFile)))
            {
                writer.Write(File.ReadAllBytes(exeFile));
                writer.Write(zip);
                writer.Write(zip.Length);
            }
        }
    }
}
