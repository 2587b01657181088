/*
 * Checks the bmp6 converter end to end. Tests build small bitmaps from palette indices and then
 * run the converter, either as a separate Mono process whose printed lines are compared or by
 * calling Program methods in-process. They then compare the files it writes byte by byte or pixel
 * by pixel. Picture and C turn indices into pixels, so each expected value follows from the
 * indices laid out in its test. Tests that rely on relative file names run inside InFolder, which
 * moves the process working directory. The assembly-wide switch that turns off parallel tests
 * keeps those moves from clashing.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using BMP2P6G;
using Xunit;

public class Bmp6Tests
{
    /// <summary>
    /// Takes row index of P6C and reads its first three columns as red, green and blue.
    /// </summary>
    static Color C(int index) => Color.FromArgb(Program.P6C[index, 0], Program.P6C[index, 1], Program.P6C[index, 2]);

    /// <summary>
    /// Lays colours out row by row from the top-left, so index i goes to column i % width and row i
    /// / width; with width 6, i = 7 lands at column 1 of row 1. A negative entry paints a fixed
    /// grey instead of a palette colour. Pixels past the list keep the new bitmap's transparent
    /// black.
    /// </summary>
    static void Picture(string path, int width, int height, params int[] colours)
    {
        using (var b = new Bitmap(width, height))
        {
            for (int i = 0; i < colours.Length; i++)
                b.SetPixel(i % width, i / width, colours[i] < 0 ? Color.FromArgb(100, 100, 100) : C(colours[i]));
            b.Save(path, ImageFormat.Bmp);
        }
    }

    /// <summary>Runs bmp6.exe under Mono in the folder, as its user does.</summary>
    static string[] Bmp6(string folder, string args)
    {
        // The test assembly references BMP2P6G, so the converter's assembly location is the
        // program handed to mono.
        string exe = typeof(Program).Assembly.Location;
        // The path is quoted in case it holds spaces. Redirecting stdout so the printed lines can
        // be compared requires UseShellExecute to be off.
        var info = new ProcessStartInfo("mono", "\"" + exe + "\" " + args) { WorkingDirectory = folder, UseShellExecute = false, RedirectStandardOutput = true };
        using (var p = Process.Start(info))
        {
            // Reading all output before WaitForExit keeps the child from blocking on a full pipe.
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            // Dropping empty entries means a trailing newline adds no extra line to compare.
            return output.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
        }
    }

    /// <summary>
    /// Runs body with a fresh temporary folder as working directory. The finally block restores the
    /// previous directory even when an assertion throws, so later tests are unaffected.
    /// </summary>
    static void InFolder(Action<string> body)
    {
        string old = Environment.CurrentDirectory;
        string folder = Folders.New();
        Environment.CurrentDirectory = folder;
        try { body(folder); }
        finally { Environment.CurrentDirectory = old; }
    }

    [Fact]
    public void B3_UsageAndMissingFile()
    {
        string folder = Folders.New();
        // With no argument only the usage line is printed; a file name that does not exist in the
        // folder prints Error.
        Assert.Equal(new[] { "bmp6 [source.bmp]" }, Bmp6(folder, ""));
        Assert.Equal(new[] { "Error." }, Bmp6(folder, "missing.bmp"));
    }

    [Fact]
    public void B1_ConvertWritesTwoPlanes()
    {
        string folder = Folders.New();
        // Row 0: 5,6,7,1 | black, off the palette (then padding). Row 1: 15,9,10,2 | 3,4.
        Picture(Path.Combine(folder, "pic.bmp"), 6, 2, 5, 6, 7, 1, 8, -1, 15, 9, 10, 2, 3, 4);
        // Ok. must be the only printed line, and the output name is the source name with a .pd6
        // extension.
        Assert.Equal(new[] { "Ok." }, Bmp6(folder, "pic.bmp"));
        // Plane one, then plane two at 2x2. Black and the padding are 8, the odd colour 0.
        Assert.Equal(new byte[] { 109, 0, 218, 192, 84, 138, 232, 26 }, File.ReadAllBytes(Path.Combine(folder, "pic.pd6")));
    }

    [Fact]
    public void B1_FullPictureHasPlaneTwoAt8192()
    {
        string folder = Folders.New();
        // A full 160 by 200 picture in colour 15 with a single colour 5 pixel in the top-left
        // corner.
        using (var b = new Bitmap(160, 200))
        {
            using (var g = Graphics.FromImage(b)) g.Clear(C(15));
            b.SetPixel(0, 0, C(5));
            b.Save(Path.Combine(folder, "full.bmp"), ImageFormat.Bmp);
        }
        Assert.Equal(new[] { "Ok." }, Bmp6(folder, "full.bmp"));
        byte[] pd6 = File.ReadAllBytes(Path.Combine(folder, "full.pd6"));
        // Two planes of 8192 bytes each.
        Assert.Equal(16384, pd6.Length);
        // Bytes 0 and 8192 open the two planes and differ from their neighbours only because of
        // the corner pixel. Bytes 7999 and 16191 (8192 + 7999) are the last filled ones, so 8000
        // bytes of each plane carry pixels and the other 192 are zero.
        Assert.Equal(new byte[] { 127, 255, 255, 0, 0, 127, 255, 255, 0 }, new[] { pd6[0], pd6[1], pd6[7999], pd6[8000], pd6[8191], pd6[8192], pd6[8193], pd6[16191], pd6[16192] });
    }

    [Fact]
    public void B2_HalfMode()
    {
        string folder = Folders.New();
        // Four by one with indices 1, 1, 2, 3: the first pair of pixels matches, the second does
        // not.
        Picture(Path.Combine(folder, "pic.bmp"), 4, 1, 1, 1, 2, 3);
        // The /2 switch announces half mode and prints the coordinates of the mismatched pair, x 2
        // and 3, before Ok.
        Assert.Equal(new[] { "HalfMode.", "(2,0)!=(3,0)", "Ok." }, Bmp6(folder, "pic.bmp /2"));
        // Half mode also saves pic_half.bmp keeping the left pixel of each pair, so x 0 holds
        // colour 1 and x 1 holds colour 2.
        using (var half = new Bitmap(Path.Combine(folder, "pic_half.bmp")))
        {
            Assert.Equal(C(1).ToArgb(), half.GetPixel(0, 0).ToArgb());
            Assert.Equal(C(2).ToArgb(), half.GetPixel(1, 0).ToArgb());
        }
        // Two pixels wide now: colours 1,2 and black padding.
        Assert.Equal(new byte[] { 96, 10 }, File.ReadAllBytes(Path.Combine(folder, "pic.pd6")));
    }

    [Fact]
    public void B4_Convert2PacksColumnBlocks()
    {
        string folder = Folders.New();
        // A strip taller than 14 keeps its first 14 rows.
        foreach (int height in new[] { 7, 14, 16 })
        {
            string src = Path.Combine(folder, "strip" + height + ".bmp"), dst = Path.Combine(folder, "strip" + height + ".chr");
            // A 40-pixel-wide strip in colour 5 with columns 4 to 7 in colour 15.
            using (var b = new Bitmap(40, height))
            {
                using (var g = Graphics.FromImage(b)) g.Clear(C(5));
                for (int y = 0; y < height; y++) for (int x = 4; x < 8; x++) b.SetPixel(x, y, C(15));
                b.Save(src, ImageFormat.Bmp);
            }
            Assert.True(Program.Convert2(src, dst, ""));
            byte[] chr = File.ReadAllBytes(dst);
            // Seven rows pack into 16-byte blocks and taller strips into 32-byte blocks. Forty
            // columns make 10 blocks, so block 1 is the one holding columns 4 to 7.
            int block = height == 7 ? 16 : 32;
            Assert.Equal(block * 10, chr.Length);
            // Colour 5 gives 85 in both planes, plane two 'rows' bytes on; the block's rest is 0.
            int rows = Math.Min(height, 14);
            // For height 16, rows is 14 and block is 32, so bytes 0, 14, 31, 32 and 46 are
            // checked. Block 1 is all colour 15 and gives 255 in both planes.
            Assert.Equal(new byte[] { 85, 85, 0, 255, 255 }, new[] { chr[0], chr[rows], chr[block - 1], chr[block], chr[block + rows] });
        }
    }

    [Fact]
    public void B5_Convert3Recolours()
    {
        InFolder(folder =>
        {
            Picture("in.bmp", 4, 1, 7, 2, 10, 5);
            // Convert3 writes out.bmp in the working directory whatever destination it is given,
            // which is why this test runs in InFolder.
            Assert.True(Program.Convert3("in.bmp", "ignored.bmp", ""));
            // Output pixels are compared with the expected index at the same x, so colour 7 at x 0
            // must come out as colour 0 and colour 5 at x 3 stays 5.
            using (var o = new Bitmap("out.bmp"))
                for (int x = 0; x < 4; x++)
                    Assert.Equal(C(new[] { 0, 7, 2, 5 }[x]).ToArgb(), o.GetPixel(x, 0).ToArgb());
        });
    }

    [Fact]
    public void B6_CutCropsAllFrames()
    {
        InFolder(folder =>
        {
            // Frames 0000.png to 0158.png mark both corners of the expected crop with colours
            // carrying the frame number, so a frame saved under another frame's name would fail.
            for (int i = 0; i < 159; i++)
                using (var b = new Bitmap(320, 194))
                {
                    b.SetPixel(224, 32, Color.FromArgb(i, 10, 20));
                    b.SetPixel(319, 193, Color.FromArgb(30, 40, i));
                    b.Save(i.ToString("d4") + ".png", ImageFormat.Png);
                }
            // Cut reads the numbered frames from the working directory; no file has the name
            // passed to it.
            Program.Cut("ignored.png");
            foreach (int i in new[] { 0, 158 })
                using (var j = new Bitmap("j" + i.ToString("d4") + ".bmp"))
                {
                    // A 96 by 162 crop starting at x 224, y 32 ends at 319 and 193, the last
                    // column and row of the source.
                    Assert.Equal(new Size(96, 162), j.Size);
                    Assert.Equal(Color.FromArgb(i, 10, 20).ToArgb(), j.GetPixel(0, 0).ToArgb());
                    Assert.Equal(Color.FromArgb(30, 40, i).ToArgb(), j.GetPixel(95, 161).ToArgb());
                }
        });
    }
}
