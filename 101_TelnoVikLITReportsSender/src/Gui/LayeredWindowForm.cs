/*
 * A form that draws itself from a 32-bit ARGB bitmap through UpdateLayeredWindow, so the bitmap's
 * per-pixel alpha shapes and shades the window. CreateParams adds the layered extended style that
 * this call needs, and a subclass then calls SetFormBitmap to supply the image. The bitmap is
 * selected into a memory DC compatible with the screen DC. It is placed either centred on the
 * primary screen or at the form's current Left and Top, and blended with a constant opacity on top
 * of its own alpha.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Tools.WinAPI;
using TelnoVik.LIT.KELite.Tools.WinAPI.Structs;
namespace TelnoVik.LIT.ReportsSender.Gui
{
    public class LayeredWindowForm : Form
    {
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams createParams = base.CreateParams;
                createParams.ExStyle |= 0x00080000; /*  WS_EX_LAYERED 0x00080000*/
                return createParams;
            }
        }

        /// <summary>
        /// Проверка корректности формата изображения.
        /// Необходимо 32 бита на пиксел и альфа-канал
        /// </summary>
        /// <param name="bitmap">Проверяемое изображение</param>
        protected void CheckBitmapCompatibility(Bitmap bitmap)
        {
            // Any other pixel format, including 32bpp without alpha or premultiplied ARGB, is
            // rejected here before SetFormBitmap acquires any GDI handle.
            if (bitmap.PixelFormat != PixelFormat.Format32bppArgb)
            {
                throw new FormatException("Недопустимый формат изображения. Требуется 32ppp изображение с альфа-каналом.");
            }
        }

        /// <summary>
        /// устанавливает bitmap в качестве формы
        /// </summary>
        /// <param name="bitmap"></param>
        protected void SetFormBitmap(Bitmap bitmap)
        {
            // An opacity of 255 leaves the bitmap's own alpha unchanged, so the form is exactly as
            // opaque as its pixels.
            SetFormBitmap(bitmap, 255);
        }

        /// <summary>
        /// устанавливает bitmap в качестве формы
        /// </summary>
        /// <param name="bitmap"></param>
        protected void SetFormBitmap(Bitmap bitmap, byte opacity)
        {
            CheckBitmapCompatibility(bitmap);

            IntPtr desk = Funcs.GetDC(IntPtr.Zero);
            IntPtr memDc = GDI.CreateCompatibleDC(desk);
            IntPtr hBitmap = IntPtr.Zero, hOldBitmap = IntPtr.Zero;

            try
            {
                // GetHbitmap creates a new GDI bitmap that this method owns and frees in the
                // finally block.
                hBitmap = bitmap.GetHbitmap(Color.FromArgb(0)); // 0-прозрачность
                hOldBitmap = GDI.SelectObject(memDc, hBitmap);

                SizeStruct size = new SizeStruct
                {
                    X = bitmap.Width,
                    Y = bitmap.Height
                };

                PointStruct pointSource = new PointStruct
                {
                    X = 0,
                    Y = 0
                };
                PointStruct topPos;

                if (StartPosition == FormStartPosition.CenterScreen)
                {
                    // Centring uses the primary screen only. For example, a 400x300 bitmap on a
                    // 1920x1080 screen lands at (760, 390), and a bitmap larger than the screen is
                    // clamped to 0 on that axis.
                    Rectangle screen = Screen.PrimaryScreen.Bounds;
                    topPos = new PointStruct
                    {
                        X = Math.Max((screen.Width - bitmap.Width)/2, 0),
                        Y = Math.Max((screen.Height - bitmap.Height)/2, 0)
                    };
                }
                else
                {
                    topPos = new PointStruct
                    {
                        X = Left,
                        Y = Top
                    };
                }

                // SourceConstantAlpha scales every pixel's alpha, so an opacity of 128 shows the
                // bitmap at about half of its own opacity.
                BlendFunctionStruct blendFunc = new BlendFunctionStruct
                {
                    BlendOp = WinApi.AC_SRC_OVER,
                    BlendFlags = 0,
                    SourceConstantAlpha = opacity,
                    AlphaFormat = WinApi.AC_SRC_ALPHA
                };

                Funcs.UpdateLayeredWindow(Handle,
                                          desk,
                                          ref topPos, // новая позиция формы
                                          ref size, // размеры формы
                                          memDc, // контекст устройства памяти
                                          ref pointSource,
                                          0, //цветовая ключ
                                          ref blendFunc, // режим наложения и общая непрозрачность
                                          WinApi.ULW_ALPHA); // тип обновляемой информации о цвете на основе альфа канала (нужен для отображения графики с полупрозрачностью)
            }
            finally
            {
                if (desk != IntPtr.Zero)
                {
                    Funcs.ReleaseDC(IntPtr.Zero, desk);
                }
                if (hBitmap != IntPtr.Zero)
                {
                    // The previous object is put back into the memory DC before the bitmap is
                    // deleted, because a bitmap still selected into a DC cannot be deleted.
                    GDI.SelectObject(memDc, hOldBitmap);
                    GDI.DeleteObject(hBitmap);
                }
                GDI.DeleteDC(memDc);
            }
        }
    }
}
