using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using TelnoVik.LIT.KELite.Tools.WinAPI;

namespace TelnoVik.LIT.ReportsSender.Gui
{
    public class ListViewExtendedBase : ListView
    {
        protected ListViewExtendedBase()
        {
            // The restrictor is not stored; the ListView's event handlers keep it alive for the
            // control's lifetime.
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

            // Создание экземпляра класса для возможности регулировки минимальной ширины столбцов
            new ListViewColumnMinimalWidthRestrictor(this);

            // Инициализация списка изображений
            InitImageList();
        }

        /// <summary>
        /// Устанавливает сообщение при пустом списке
        /// </summary>
        /// <param name="message">
        /// Сообщение, которое будет выводиться при отсутствии объектов листа.
        /// По умолчанию будет пустым: <see cref="string.Empty"/>
        /// </param>
        public void SetEmptyListMessage(string message)
        {
            emptyListMessage = message;
            if(Items.Count == 0)
                RefreshSmart();
        }

        public IImageCollectionExtended ImageCollection
        {
            get { return imageCollection; }
        }

        /// <summary>
        /// Обновление листа независимо от того, был он обновлен перед этим или нет
        /// </summary>
        protected void RefreshSmart()
        {
            // Refresh alone repaints now; Invalidate also queues a later paint so the empty
            // message is redrawn after the list's own drawing.
            Refresh();
            Invalidate();
        }

        /// <summary>
        /// Возвращает состояние скрол-баров
        /// </summary>
        public ScrollBars GetVisibleScrollbars()
        {
            // Reads the window style bits, since the ListView manages its scroll bars itself and
            // has no property for them.
            var retVal = Funcs.GetWindowLong(Handle, GWL_STYLE);

            var hsVis = (retVal & WS_HSCROLL) != 0;
            var vsVis = (retVal & WS_VSCROLL) != 0;
            if(hsVis && vsVis)
                return ScrollBars.Both;
            if(hsVis)
                return ScrollBars.Horizontal;
            return vsVis ? ScrollBars.Vertical : ScrollBars.None;
        }

        #region Overriding

        protected override void WndProc(ref Message message)
        {
            base.WndProc(ref message);
            // The base handler runs first so the empty-list message is drawn over the list's own
            // painting, not under it.
            PaintNoItemsMessage(message);
        }

        #endregion

        #region Private

        /// <summary>
        /// Matches the native notification header, so the field order and types must not change.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        protected struct NMHDR
        {
            public IntPtr hwndFrom;
            public IntPtr idFrom;
            public int code;
        }

        /// <summary>
        /// Отрисовывает сообщение при пустом списке в случае, если данное сообщение назначено.
        /// </summary>
        private void DrawNoItemsMessageIfNeed()
        {
            if(Items.Count > 0)
                return;

            // The ListView has no items. Draw the no items message.
            using(var graphics = CreateGraphics())
            using(var backBrush = new SolidBrush(BackColor))
            {
                // Horizontal offset that centres the text; it is measured against the full control
                // width, and the text sits 30 pixels below the top.
                var messageWidth = (Width - graphics.MeasureString(emptyListMessage, Font).ToSize().Width) / 2;
                // Clears the whole client area first so leftover header or grid drawing does not
                // show behind the text.
                graphics.FillRectangle(backBrush, 0, 0, ClientSize.Width, ClientSize.Height);
                graphics.DrawString(emptyListMessage, Font, SystemBrushes.ControlText, messageWidth, 30);
            }
        }

        private void InitImageList()
        {
            imageList = new ImageList
                {
                    ColorDepth = ColorDepth.Depth32Bit,
                    ImageSize = new Size(16, 16),
                    TransparentColor = Color.Transparent
                };

            LargeImageList = imageList;
            SmallImageList = imageList;
            imageCollection = new ImageCollectionExtended(imageList);
        }

        private void PaintNoItemsMessage(Message m)
        {
            // With no message set, the empty-list painting is skipped altogether.
            if(emptyListMessage == String.Empty)
                return;

            // Custom draw notifications reflected to the ListView tell whether the list
            // is empty. When items appear, the ListView is invalidated to redraw
            // without the no items message.
            if(m.Msg == OCM_NOTIFY &&
               ((NMHDR)m.GetLParam(typeof(NMHDR))).code == NM_CUSTOMDRAW)
            {
                if(Items.Count == 0)
                {
                    noItems = true;
                    // Post custom WM_ message to us to handle drawing after the
                    // ListView finishes updating itself.
                    Funcs.PostMessage(new HandleRef(this, Handle), WM_PAINTLISTVIEW, IntPtr.Zero, IntPtr.Zero);
                }
                else if(noItems)
                {
                    noItems = false;
                    // The messages coming through don't seem to be all
                    // that accurate so invalidate the ListView and draw next time.
                    Invalidate();
                }
            }

            // See if this is the custom message we are posting to ourself.
            if(m.Msg == WM_PAINTLISTVIEW)
                if(noItems)
                    DrawNoItemsMessageIfNeed();

            // Horizontal scrolling shifts the drawn text, so the whole control is repainted.
            if(m.Msg == WM_HSCROLL)
                Invalidate();
        }

        private const int GWL_STYLE = -16;
        private const int WS_HSCROLL = 0x00100000;
        private const int WS_VSCROLL = 0x00200000;

        private const int OCM_NOTIFY = 0x204E;
        private const int NM_CUSTOMDRAW = -12;
        /// <summary>
        /// A private message code in the WM_USER range, used only to post to this control.
        /// </summary>
        private const int WM_PAINTLISTVIEW = 0x0464;
        private const int WM_HSCROLL = 0x0114;

        /// <summary>
        /// Сообщение отображаемое при пустом списке.
        /// </summary>
        private string emptyListMessage = String.Empty;

        /// <summary>
        /// Коллекция изображений содержащейся в данном классе списка ImageList.
        /// </summary>
        private IImageCollectionExtended imageCollection;

        /// <summary>
        /// Объект, хранящий в себе изображения.
        /// </summary>
        private ImageList imageList;

        /// <summary>
        /// Показывает отсутствие элементов в списке
        /// </summary>
        private bool noItems;

        #endregion
    }
}
