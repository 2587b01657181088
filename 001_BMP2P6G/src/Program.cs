/*
 * Converts bitmap images into a packed two-plane format in which every pixel becomes a 4-bit index
 * into a 16-colour palette. Main takes a source path and an optional switch, derives the output
 * name and hands both to Convert. NearColor chooses the index for each pixel and is shared by
 * every converter; the static ColorThreshold and MaskColorSwitch settings change what it returns.
 * Each output byte holds four pixels: one plane keeps bits 0-1 of each index and a second plane
 * keeps bits 2-3. Convert2, Convert3 and Cut reuse the same helpers for character cells, palette
 * previews and numbered-PNG cropping.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

namespace BMP2P6G
{
    class Program
    {
        /// <summary>
        /// Entries 0 and 8 are the same black, so the nearest-colour search always reaches 0 first
        /// and NearColor then decides between the two.
        /// </summary>
        public static int[,] P6C = new int[,]
        {
{0,0,0},
{173,0,255},
{255,173,0},
{255,0,173},
{0,255,173},
{0,173,255},
{173,255,0},
{173,173,173},
{ 0 ,0  ,0},
{ 0 ,0  ,255},
{ 255,0  ,0},
{ 255,0  ,255},
{ 0 ,255,0},
{ 0 ,255,255},
{ 255,255,0},
{ 255,255,255}
        };

        /// <summary>
        /// Compared against the squared RGB distance, so a pixel off by 4 in one channel (16) still
        /// matches, but one off by 5 (25) falls back to index 0.
        /// </summary>
        public static int ColorThreshold = 20;

        /// <summary>
        /// When true, black pixels come out as index 8; when false, they come out as 0.
        /// </summary>
        public static bool MaskColorSwitch = true;


        static void Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("bmp6 [source.bmp]");
                return;
            }
            string s = args[0];
            // GetFileNameWithoutExtension drops the directory, so "img/a.bmp" is written as
            // "a.pd6" in the working directory.
            string d = Path.GetFileNameWithoutExtension(s) + ".pd6";
            string opt = "";
            // The switch is read only when there are exactly two arguments; with three or more it
            // stays empty.
            if (args.Length == 2)
            {
                opt = args[1];
            }

            if (Convert(s, d,opt))
            {
                Console.WriteLine("Ok.");
            }
            else
            {
                Console.WriteLine("Error.");
            }


        }

        /// <summary>
        /// Returns the palette index with the smallest squared Euclidean RGB distance, ignoring
        /// alpha; the strict comparison keeps the earliest index on ties.
        /// </summary>
        static private int NearColor(Color c)
        {
            int red = c.R;
            int green = c.G;
            int blue = c.B;


            int Diff,Mindiff;
            int MinC = 0;
            Diff = Mindiff = int.MaxValue;
            for (int i = 0; i < 16; i++)
            {
                Diff = (red - P6C[i, 0]) * (red - P6C[i, 0]) + (green - P6C[i, 1]) * (green - P6C[i, 1]) + (blue - P6C[i, 2]) * (blue - P6C[i, 2]);
                if (Mindiff > Diff)
                {
                    Mindiff = Diff;
                    MinC = i;
                }
            }

            if (MinC == 0)
            {
                MinC = 8;
            }


            if ((!MaskColorSwitch) && (MinC ==8))
            {
                MinC = 0;
            }

            // Checked last, so a poor match gives 0 whatever the mask switch says; mid-grey
            // (128,128,128) is nearest to 7 but at 6075, so it returns 0.
            if (Mindiff > ColorThreshold)
            {
                MinC = 0;
            }

            return MinC;
        }



        static private bool Convert(string srcname,string dstname,string option)
        {
            if (!File.Exists(srcname)) return false;

            Bitmap b = new Bitmap(srcname);
            int width = b.Width;
            // Halving in place is sound because column xx is written only after columns 2xx and
            // 2xx+1 are read, and those are never to the left of xx; with an odd width the last
            // column is dropped.
            if (option == "/2")
            {
                Console.WriteLine("HalfMode.");
                for (int yy = 0; yy < b.Height;yy++)
                {
                    for (int xx = 0; xx < (width / 2); xx++)
                    {
                        if (b.GetPixel(xx * 2,yy) != b.GetPixel(xx * 2 + 1,yy))
                        {
                            Console.WriteLine("({0},{1})!=({2},{1})",xx*2,yy,xx*2+1);
                        }
                        b.SetPixel(xx, yy, b.GetPixel(xx*2,yy));
                    }
                }
                b.Save(Path.GetFileNameWithoutExtension(srcname) + "_half.bmp");
                width /= 2;
            }

            if (width > 160) width = 160;
            int height = b.Height;

            if (height > 200) height = 200;

            // Bytes per row are the pixel width divided by four and rounded up, so widths 157
            // through 160 all give 40.
            int newimgwidth = ((width-1) / 4) + 1;

            int newimgheight = height;
            if (newimgwidth > 40) newimgwidth = 40;

            int distance = 0;
            byte[] tmp;
            // For a full 160x200 picture the second plane starts at 192 + 8000 = 8192, which pads
            // each plane to 8 KB in a 16384-byte file; any other size stores the planes back to
            // back.
            if ((width == 160) && (height == 200))
            {
                tmp = new byte[16384];
                distance = 192;
            }  
            else
            {
                tmp = new byte[newimgwidth * newimgheight * 2];
            }

            Color p1, p2, p3, p4;

            int index = 0;


            for (int yy = 0; yy < height;yy++)
            {
                int pi = 0;
                // Each pass takes four pixels and pads past the row end with black, so the number
                // of passes equals newimgwidth and index stays row-aligned.
                while (pi < width)
                {
                    p1 = (pi < width) ? b.GetPixel(pi, yy) : Color.FromArgb(0, 0, 0); pi++;
                    p2 = (pi < width) ? b.GetPixel(pi, yy) : Color.FromArgb(0, 0, 0); pi++;
                    p3 = (pi < width) ? b.GetPixel(pi, yy) : Color.FromArgb(0, 0, 0); pi++;
                    p4 = (pi < width) ? b.GetPixel(pi, yy) : Color.FromArgb(0, 0, 0); pi++;
                    tmp[index] = (byte)(((NearColor(p1) & 3) << 6) + ((NearColor(p2) & 3) << 4) + ((NearColor(p3) & 3) << 2) + ((NearColor(p4) & 3)));
                    tmp[distance + newimgheight * newimgwidth + index] = (byte)(((NearColor(p1) & 12) << 4) + ((NearColor(p2) & 12) << 2) + ((NearColor(p3) & 12) >> 0) + ((NearColor(p4) & 12) >> 2));

                    index++;
                }
            }
            b.Dispose();
            File.WriteAllBytes(dstname, tmp);

            return true;
        }


        /// <summary>
        /// Reads ten cells, each 4 pixels wide, from the top of the image, so the image must be at
        /// least 40 pixels wide.
        /// </summary>
        public static bool Convert2(string srcname,string dstname,string option)
        {
            if (!File.Exists(srcname)) return false;
            Bitmap b = new Bitmap(srcname);
            int height = b.Height;
            // A character is at most 14 rows high; rows below that are not read.
            if (height > 14) height = 14;
            // At 7 rows each cell takes 7 + 9 = 16 bytes and at 14 rows it takes 14 + 18 = 32
            // bytes; ten cells fill 160 or 320 bytes, and plane 2 sits right after plane 1 inside
            // the cell.
            int distance = (height == 7) ? 7 : 14;
            int bufsize = (height == 7) ? 160 : 320;
            int chrsize = (height == 7) ? 9 : 18;


            byte[] tmp = new byte[bufsize];

            Color p1, p2, p3, p4;

            int index = 0;
            int bi = 0;
            for (int count = 0; count < 10;count++)
            {
                for (int yy = 0; yy < height; yy++)
                {
                    p1 = b.GetPixel(bi, yy);
                    p2 = b.GetPixel(bi + 1, yy);
                    p3 = b.GetPixel(bi + 2, yy);
                    p4 = b.GetPixel(bi + 3, yy);
                    tmp[index] = (byte)(((NearColor(p1) & 3) << 6) + ((NearColor(p2) & 3) << 4) + ((NearColor(p3) & 3) << 2) + ((NearColor(p4) & 3)));
                    tmp[distance + index] = (byte)(((NearColor(p1) & 12) << 4) + ((NearColor(p2) & 12) << 2) + ((NearColor(p3) & 12) >> 0) + ((NearColor(p4) & 12) >> 2));
                    index++;
                }

                bi += 4;
                // index has already moved forward by the row count, so adding chrsize skips the
                // second plane and the padding to reach the next cell.
                index += chrsize;

            }
            b.Dispose();
            
            File.WriteAllBytes(dstname, tmp);
                       
            return true;
        }


        public static bool Convert3(string srcname,string dstname,string option)
        {
            if (!File.Exists(srcname)) return false;
            Bitmap n = new Bitmap(srcname);
            int w = n.Width;
            int h = n.Height;
            Bitmap b = new Bitmap(w,h);
            int col;
            Color dstc;
            for (int yy = 0; yy < h; yy++)
            {
                for (int xx = 0; xx < w; xx++)
                {
                    // The remaps run in order, so 7 goes to 0, 2 goes to 7 and 10 goes to 2, and a
                    // value changed by one step is never changed again by a later step.
                    col = NearColor(n.GetPixel(xx, yy));
                    if (col==7)
                    {
                        col = 0;
                    }
                    if (col==2)
                    {
                        col = 7;
                    }
                    if (col == 10)
                    {
                        col = 2;
                    }
                    dstc = Color.FromArgb(P6C[col, 0], P6C[col, 1], P6C[col, 2]);
                    b.SetPixel(xx, yy, dstc);
                }
            }
            // The output name is fixed, so each call overwrites out.bmp in the working directory.
            b.Save("out.bmp",ImageFormat.Bmp);
            n.Dispose();
            b.Dispose();


            return true;
        }

        public static void Cut(string srcname)
        {
            // The srcname argument is replaced on each pass: files 0000.png to 0158.png are read
            // in turn, each must be at least 320x194, and each writes j0000.bmp and so on.
            for (int count = 0; count < 159;count++ )
            {
                string filename = count.ToString("d4");
                srcname = filename + ".png";

                Bitmap b = new Bitmap(srcname);
                Bitmap c = new Bitmap(96,162);

                // Rows 32-193 and columns 224-319 are copied into a 96x162 picture.
                for (int yy = 32; yy < 194;yy++)
                {
                    for (int xx = 224; xx < 320;xx++)
                    {
                        c.SetPixel(xx - 224, yy - 32, b.GetPixel(xx, yy));
                    }
                }
                
                c.Save("j" + Path.GetFileNameWithoutExtension(srcname) + ".bmp",ImageFormat.Bmp);

                b.Dispose();
                c.Dispose();
            }

        }
    }
}
