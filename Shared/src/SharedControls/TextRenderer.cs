using System;
using System.Drawing;
using OpenTK.Graphics.OpenGL;
using OpenTK.Graphics;
using System.Drawing.Imaging;
using System.Drawing.Text;
using PixelFormat = System.Drawing.Imaging.PixelFormat;

namespace SharedControls
{
    /// <summary>
    /// Draws strings into an ARGB bitmap with GDI+ and copies only the changed region into one
    /// OpenGL texture of the same size. Construct, render and dispose with the owning OpenGL
    /// context current.
    /// </summary>
    public class TextRenderer : IDisposable
    {
        private readonly Bitmap _bitmap;
        private Graphics _graphics;
        private readonly int _textureID;
        private Rectangle _textRec;
        private bool _disposed;

        /// <summary>
        /// Render a string using the specified font and color at the specified 3d position in the current OpenGL context.
        /// </summary>
        /// <param name="x">The x position in the world space.</param>
        /// <param name="y">The y position in the world space.</param>
        /// <param name="z">The z position in the world space.</param>
        /// <param name="size">The size to render the string at.</param>
        /// <param name="s">The string to render.</param>
        /// <param name="font">The font to use when rendering the string.</param>
        /// <param name="color">The color to use when rendering the string.</param>
        public void Render(float x, float y, float z, float size, string s, Font font, Color color)
        {
            if (_graphics != null)
            {
                Clear(Color.Transparent);
                // The text is drawn in white so the quad colour set below tints it; the brush is
                // created per call and not disposed here.
                DrawString(s, font, new SolidBrush(Color.White), PointF.Empty);

                GL.Enable(EnableCap.Blend);
                GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);

                GL.Enable(EnableCap.Texture2D);
                // Reading TextureID uploads the dirty region first, so the bitmap must be fully
                // drawn before this line.
                GL.BindTexture(TextureTarget.Texture2D, TextureID);

                GL.Begin(PrimitiveType.Quads);

                GL.Color3(color);
                GL.TexCoord2(0f, 0f); GL.Vertex3(x, y + size, z);
                // Only the top-left tenth of the texture in each direction is mapped onto the
                // quad, so text beyond that part of the bitmap is not shown.
                GL.TexCoord2(0.1f, 0f); GL.Vertex3(x + size, y + size, z);
                GL.TexCoord2(0.1f, 0.1f); GL.Vertex3(x + size, y, z);
                GL.TexCoord2(0f, 0.1f); GL.Vertex3(x, y, z);

                GL.End();
                GL.Disable(EnableCap.Texture2D);
                GL.Disable(EnableCap.Blend);
            }
        }

        /// <summary>
        /// Constructs a new TextRenderer with the specified viewport width and height.
        /// </summary>
        /// <param name="width">The viewport width.</param>
        /// <param name="height">The viewport height.</param>
        public TextRenderer(int width, int height)
        {
            // With a zero or negative size no bitmap, graphics or texture is created, and every
            // drawing method then does nothing.
            if (width > 0 && height > 0)
            {
                _bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);

                _graphics = Graphics.FromImage(_bitmap);
                _graphics.TextRenderingHint = TextRenderingHint.AntiAlias;

                _textureID = GL.GenTexture();
                GL.BindTexture(TextureTarget.Texture2D, _textureID);

                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (int)All.Linear);
                GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (int)All.Linear);

                // Allocates texture storage with no pixel data; contents arrive later through
                // TexSubImage2D in UploadBitmap.
                GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.Rgba, width, height, 0, OpenTK.Graphics.OpenGL.PixelFormat.Rgba, PixelType.UnsignedByte, IntPtr.Zero);
            }
        }

        /// <summary>
        /// Clear the graphics using the specified Color.
        /// </summary>
        /// <param name="color">The color to clear the graphics using.</param>
        public void Clear(Color color)
        {
            if (_graphics != null)
            {
                _graphics.Clear(color);

                // Clearing dirties the whole bitmap, so the next upload sends every pixel.
                _textRec = new Rectangle(0, 0, _bitmap.Width, _bitmap.Height);
            }
        }

        /// <summary>
        /// Draw a string on to the graphics.
        /// </summary>
        /// <param name="text">The text to draw.</param>
        /// <param name="font">The font to draw the text in.</param>
        /// <param name="brush">The brush use.</param>
        /// <param name="point">The x/y position to draw the text at.</param>
        public void DrawString(string text, Font font, Brush brush, PointF point)
        {
            if (_graphics != null)
            {
                _graphics.DrawString(text, font, brush, point);
                var size = _graphics.MeasureString(text, font);

                // Grows the dirty rectangle to cover the new text, then clips it to the bitmap so
                // LockBits never gets an out-of-range region.
                _textRec = Rectangle.Round(RectangleF.Union(_textRec, new RectangleF(point, size)));
                _textRec = Rectangle.Intersect(_textRec, new Rectangle(0, 0, _bitmap.Width, _bitmap.Height));
            }
        }

        private int TextureID
        {
            get
            {
                // The getter has a side effect: each read pushes pending bitmap changes to the
                // GPU.
                UploadBitmap();
                return _textureID;
            }
        }

        private void UploadBitmap()
        {
            if (_textRec != RectangleF.Empty)
            {
                // GDI+ stores 32bpp ARGB as B,G,R,A bytes in memory, which is why the upload below
                // uses Bgra.
                BitmapData data = _bitmap.LockBits(_textRec, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

                GL.BindTexture(TextureTarget.Texture2D, _textureID);
                GL.TexSubImage2D(TextureTarget.Texture2D, 0, _textRec.X, _textRec.Y, _textRec.Width,
                    _textRec.Height, OpenTK.Graphics.OpenGL.PixelFormat.Bgra, PixelType.UnsignedByte, data.Scan0);

                _bitmap.UnlockBits(data);
                // Resetting to empty marks the texture as current, so the next read uploads
                // nothing until more drawing happens.
                _textRec = Rectangle.Empty;
            }
        }

        private void Dispose(bool manual)
        {
            if (!_disposed)
            {
                if (manual && _bitmap != null)
                {
                    _bitmap.Dispose();
                    _graphics.Dispose();
                    _graphics = null;
                    // The texture is deleted only when a GL context is current; without one the ID
                    // is left alone.
                    if (GraphicsContext.CurrentContext != null)
                        GL.DeleteTexture(_textureID);
                }

                _disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
