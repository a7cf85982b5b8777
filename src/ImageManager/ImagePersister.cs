namespace ImageManager
{
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.Linq;

    /// <summary>Writes images as JPEG files of a given quality and size.</summary>
    public sealed class ImagePersister
    {
        /// <summary>Gets or sets the JPEG quality, 1 to 100.</summary>
        public int Quality { get; set; } = 90;

        /// <summary>Writes the image scaled to the size; keepAspectRatio fits it inside the size.</summary>
        public void Save(Image image, string path, Size size, bool keepAspectRatio)
        {
            if (keepAspectRatio)
            {
                double scale = System.Math.Min((double)size.Width / image.Width, (double)size.Height / image.Height);
                size = new Size((int)(image.Width * scale), (int)(image.Height * scale));
            }
            var codec = ImageCodecInfo.GetImageEncoders().First(c => c.FormatID == ImageFormat.Jpeg.Guid);
            using (var parameters = new EncoderParameters(1))
            using (var scaled = new Bitmap(size.Width, size.Height))
            {
                using (var graphics = Graphics.FromImage(scaled))
                {
                    graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    graphics.DrawImage(image, 0, 0, size.Width, size.Height);
                }
                parameters.Param[0] = new EncoderParameter(Encoder.Quality, (long)Quality);
                scaled.Save(path, codec, parameters);
            }
        }
    }
}
