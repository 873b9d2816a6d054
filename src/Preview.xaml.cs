/*
 * Builds a 72×72 preview on load: draw_crosshair reads preview_temp.png from the application
 * folder, makes pure white transparent, saves it as Preview_test.png, reads that back and scales
 * it into ShowPreview. The other helpers convert between WPF BitmapImage and GDI+ Bitmap, resize
 * an image, and make white pixels almost transparent.
 */
using QUALAFEN.Properties;
using HTTP_LIB;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using IO = System.IO;
using System.Windows.Threading;
using picker;
using System.Drawing.Imaging;
using System.Drawing;

namespace QUALAFEN
{
    /// <summary>
    /// Preview.xaml 的互動邏輯。
    /// </summary>
    public partial class Preview : Window
    {
        private string screenWidth;
        private string screenHeight;
        private int left;
        private int top;
        public Preview()
        {
            InitializeComponent();
        }
        /// <summary>
        /// GDI+ needs the source stream for the life of a Bitmap, so the decoded image is copied
        /// into a new Bitmap that stays valid after the stream is disposed.
        /// </summary>
        public Bitmap BitmapImage2Bitmap(BitmapImage bitmapImage)
        {

            using (MemoryStream outStream = new MemoryStream())
            {
                BitmapEncoder enc = new BmpBitmapEncoder();
                enc.Frames.Add(BitmapFrame.Create(bitmapImage));
                enc.Save(outStream);
                using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(outStream))
                return new System.Drawing.Bitmap(bitmap);
            }
        }

        public BitmapImage ToBitmapImage(Bitmap bitmap)
        {

            using (var memory = new IO.MemoryStream())

            {

                bitmap.Save(memory, System.Drawing.Imaging.ImageFormat.Png);

                // The stream is rewound after the save, or the decoder would start reading at its
                // end.
                memory.Position = 0;

                var bitmapImage = new BitmapImage();

                bitmapImage.BeginInit();

                bitmapImage.StreamSource = memory;

                // OnLoad decodes the whole stream during EndInit, so the using block can dispose
                // it; Freeze then makes the image read-only and usable from other threads.
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;

                bitmapImage.EndInit();

                bitmapImage.Freeze();

                return bitmapImage;

            }

        }


        private static BitmapSource CreateTransparency(BitmapSource source)
        {
            // Only Bgra32 images are changed; any other format is returned as is.
            if(source.Format != PixelFormats.Bgra32)
            {
                return source;
            }

            int bytesPerPixel = (source.Format.BitsPerPixel + 7) / 8;
            // With 4 bytes per pixel, a 72-pixel-wide image has a stride of 288 bytes.
            int stride = bytesPerPixel * source.PixelWidth;

            byte[] pixels = new byte[stride * source.PixelHeight];
            source.CopyPixels(pixels, stride, 0);

            for (int y = 0; y < source.PixelHeight; y++)
            {
                for (int x = 0; x < source.PixelWidth; x++)
                {
                    int index = stride * y + bytesPerPixel * x;
                    byte blue = pixels[index];
                    byte green = pixels[index + 1];
                    byte red = pixels[index + 2];
                    byte alpha = pixels[index + 3];

                    if ((red == 255) && (green == 255) && (blue == 255))
                    {
                        // Pure white pixels get alpha 13 (about 5% opaque); their colour bytes
                        // stay as they are.
                        pixels[index + 3] = 13;
                    }
                }
            }
            return BitmapSource.Create(source.PixelWidth, source.PixelHeight, source.DpiX, source.DpiY, source.Format, null, pixels, stride);
        }
        public Bitmap ResizeImage(Bitmap img2Resize, System.Drawing.Size size)
        {
            try
            {
                Bitmap retImg = new Bitmap(size.Width, size.Height);
                using (var gr = System.Drawing.Graphics.FromImage(retImg))
                {
                    gr.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                    gr.DrawImage(img2Resize, 0, 0, size.Width, size.Height);
                }
                return retImg;
            }
            catch
            {
                // On failure the input itself is returned, so a caller that disposes the result
                // also disposes its own input.
                return img2Resize;
            }
        }
        private System.Windows.Media.ImageSource CreateResizedImage(System.Windows.Media.ImageSource source, int width, int height)
        {
            var rect = new System.Windows.Rect(0, 0, width, height);

            var visual = new System.Windows.Media.DrawingVisual();
            using (var dc = visual.RenderOpen())
            {
                dc.DrawImage(source, rect);
            }

            // Rendering at 96 DPI makes the pixel size equal to the requested width and height.
            var resizedImage = new System.Windows.Media.Imaging.RenderTargetBitmap(
                (int)rect.Width, (int)rect.Height,
                96, 96,
                System.Windows.Media.PixelFormats.Default);
            resizedImage.Render(visual);

            return resizedImage;
        }
        public void draw_crosshair()
        {
            // Both files are rewritten for every preview, so they are read at once and past the
            // image cache: a cached image would be stale, and an open one would block the save.
            BitmapImage bi = new BitmapImage();
            bi.BeginInit();
            bi.UriSource = new Uri(AppDomain.CurrentDomain.BaseDirectory + "preview_temp.png");
            bi.CacheOption = BitmapCacheOption.OnLoad;
            bi.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
            bi.EndInit();
            Bitmap temp_bitmap = BitmapImage2Bitmap(bi);
            temp_bitmap.MakeTransparent(System.Drawing.Color.White);
            // The bitmap is saved as PNG to keep the transparency, and disposed before the file is
            // read back.
            temp_bitmap.Save(AppDomain.CurrentDomain.BaseDirectory + "Preview_test.png", ImageFormat.Png);
            temp_bitmap.Dispose();

            ImageSource test =  BitmapFrame.Create(new Uri(AppDomain.CurrentDomain.BaseDirectory + "Preview_test.png"), BitmapCreateOptions.IgnoreImageCache, BitmapCacheOption.OnLoad);
            // The preview is drawn at 72×72 whatever the source size.
            ShowPreview.Source = CreateResizedImage(test, 72, 72);
        }

        private void PreivewDlg_Loaded(object sender, RoutedEventArgs e)
        {
            draw_crosshair();
        }
    }
}
