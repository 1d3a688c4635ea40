/*
 * Sizes a combo box's drop-down list to its widest item text or to a given text. Separately, a
 * background thread waits for a top-level window with a given title and then moves it through
 * user32 calls.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;

namespace Firmware
{
    static class ComboBoxWidth
    {
        internal static int MeasureDropDownWidth(ComboBox comboBox, string text = "")
        {
            int maxWidth = 0;
            //ドロップダウンリストの要素Stringから最長の長さを取得する

            if (comboBox.Items.Count < 1) return comboBox.Width;


            // A non-empty text is measured on its own instead of the items.
            if (text != "")
            {
                maxWidth = TextRenderer.MeasureText(text, comboBox.Font).Width;
            }
            else
            {
                foreach (var item in comboBox.Items)
                {
                    int itemWidth = TextRenderer.MeasureText(comboBox.GetItemText(item), comboBox.Font).Width;
                    if (itemWidth > maxWidth) maxWidth = itemWidth;
                }
            }
            return maxWidth;
        }
        internal static void SetDropDownWidth(ComboBox comboBox, string text = "")
        {
            //最長の長さからドロップダウンリストの幅(px)を決定

            int width = MeasureDropDownWidth(comboBox, text);

            //ドロップダウンリストの幅を等しくする
            comboBox.DropDownWidth = width;
        }
    }
    public static class WindowMover
    {
        [DllImport("user32.dll")]
        private static extern IntPtr FindWindow(
            IntPtr lpClassName, string lpWindowName);

        [DllImport("user32.dll")]
        private static extern void MoveWindow(
            IntPtr hWnd, int X, int Y, int nWidth, int nHeight, bool bRepaint);

        [DllImport("user32.dll")]
        private static extern bool GetWindowRect(
            IntPtr hWnd, out System.Drawing.Rectangle lpRect);
        internal static void MoveWindowWhenFound(int x, int y, string title, bool isCenter = false)
        {
            new Thread(() =>
            {
                IntPtr windowHandle;
                // Polls FindWindow with no delay until a window titled exactly title exists; the
                // new thread keeps the caller from waiting.
                do
                {
                    windowHandle = FindWindow(IntPtr.Zero, title);
                } while (windowHandle == IntPtr.Zero);

                System.Drawing.Rectangle rect;

                GetWindowRect(windowHandle, out rect);

                // The native RECT holds left, top, right and bottom, which land in X, Y, Width and
                // Height, so these subtractions give the real size.
                int w = rect.Width - rect.X;
                int h = rect.Height - rect.Y;
                // With isCenter, x and y are the wanted center, so a 400x300 window aimed at
                // 500,400 moves to 300,250.
                if (isCenter)
                {
                    x -= w / 2;
                    y -= h / 2;
                }
                MoveWindow(windowHandle, x, y, w, h, true);

            }).Start();
        }
    }
}
