/*
 * A WinForms user control that keeps a list of attachment files, each a ListView row whose Tag
 * holds the IFileDocumentProxy and whose text is the path shortened to the column width. Files
 * come from the add dialog, the context menu or drag-and-drop, and all of them pass through the
 * public AddFilesToListView. That method validates the whole batch first, then lets
 * AttachmentFileAdding subscribers veto each file before its row is created. Deletion removes the
 * selected rows and moves the selection to a neighbour, and selection changes drive which buttons
 * are enabled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.IO;

using TelnoVik.LIT.Core;

using TelnoVik.LIT.KELite.Core;
using TelnoVik.LIT.KELite.Core.Data;
using TelnoVik.LIT.KELite.Core.Gui;
using TelnoVik.LIT.KELite.Tools;

namespace TelnoVik.LIT.ReportsSender.Gui
{
    public class AttachmentsControl : UserControl
    {
        /// <summary>
        /// A handler sets e.Cancel to true to keep that one file out of the list; the rest of the
        /// batch is still offered.
        /// </summary>
        public delegate void AttachmentAddingCancelEventHandler(IFileDocumentProxy file, CancelEventArgs e);

        /// <summary>
        /// The empty default lambda means the event can be raised without a null check even when
        /// nobody has subscribed.
        /// </summary>
        public event AttachmentAddingCancelEventHandler AttachmentFileAdding = (file, e) => { };

        public AttachmentsControl()
        {
            InitializeComponent();

            // Both the minimal-width restrictor and the tooltip helper are created without keeping
            // a reference, so the constructor relies only on their constructors.
            new ListViewColumnMinimalWidthRestrictor(lvFilenames, 10);

            SetToolTip();
            SetButtonsEnablement();
        }

        /// <summary>
        /// Возвращает список файлов, из списка, что формирует этот контрол
        /// </summary>
        /// <returns>Массив IFileDocumentProxy</returns>
        public IFileDocumentProxy[] GetAddedFiles()
        {
            // Rows are returned in their current list order, read back from each row's Tag.
            var files = new IFileDocumentProxy[lvFilenames.Items.Count];
            for (int i = 0; i < lvFilenames.Items.Count; i++)
            {
                files[i] = (IFileDocumentProxy)lvFilenames.Items[i].Tag;
            }
            return files;
        }

        /// <summary>
        /// Добавляет файлы в список
        /// </summary>
        /// <param name="files">Добавляемые файлы</param>
        public void AddFilesToListView(IEnumerable<IFileDocumentProxy> files)
        {
            // The whole batch is validated before any row is added, so one bad file rejects every
            // file in the call, and the error has already been shown by then.
            if (!CheckAddedFiles(files))
                return;

            using (new WaitCursor())
            {
                lvFilenames.BeginUpdate();
                var addedItems = new List<ListViewItem>();
                try
                {
                    // Files that passed validation can still be skipped one by one by the
                    // AttachmentFileAdding handlers.
                    foreach (IFileDocumentProxy item in files)
                    {
                        // По моим понятиям, обработчик события AttachmentFileAdding может выполняться сколько угодно долго (или вообще не завершиться),
                        // поэтому на период выполнения обработчика события лучше разрешить панели списка производить перерисовку и не дожидаться окончания обработки события.
                        lvFilenames.EndUpdate();
                        var ea = new CancelEventArgs(false);
                        AttachmentFileAdding(item, ea);
                        lvFilenames.BeginUpdate();
                        
                        if (ea.Cancel)
                            continue;
                        
                        addedItems.Add(AddFileToListView(item));
                    }

                    // When anything was added, the old selection is replaced by exactly the new
                    // rows, which also enables the delete commands through the selection-change
                    // handler.
                    if (addedItems.Count > 0)
                    {
                        foreach (ListViewItem li in lvFilenames.SelectedItems)
                            li.Selected = false;

                        foreach (var addedItem in addedItems)
                            addedItem.Selected = true;
                    }

                    SetButtonsEnablement();
                }
                finally
                {
                    lvFilenames.EndUpdate();
                    lvFilenames.Refresh();
                }
            }
        }

        /// <summary>
        /// Текст над списком вложений
        /// </summary>
        public string Description
        {
            get => lWelcomeFilenames.Text;
            set => lWelcomeFilenames.Text = value;
        }

        private void AddFilesToListView(IEnumerable<string> fileNames)
        {
            // ToArray materializes the proxies once, because AddFilesToListView enumerates its
            // argument several times and would otherwise call the factory again on each pass.
            IFileDocumentProxy[] files = fileNames.Select(filename => DocumentProxyFactory.Create(new TelnoVik.LIT.Core.File(filename))).ToArray();
            AddFilesToListView(files);
        }

        private void SetToolTip()
        {
            new ListViewToolTipHelper(lvFilenames, components, (item, column) =>
                                                               {
                                                                   IFileDocumentProxy file = GetFile(item);
                                                                   // The tooltip shows the full, unshortened file name
                                                                   // for any column of the row.
                                                                   return file == null ? string.Empty : file.FileName;
                                                               });
        }

        private static IFileDocumentProxy GetFile([NotNull] ListViewItem item)
        {
            return (IFileDocumentProxy)item.Tag;
        }

        private void lvFilenames_Resize(object sender, EventArgs e)
        {
            AdjustFilenamesInListView();
        }

        private void AdjustFilenamesInListView()
        {
            lvFilenames.BeginUpdate();
            try
            {
                for (int i = 0; i < lvFilenames.Items.Count; i++)
                {
                    // Each row text is rebuilt from the full name kept in Tag, so shortening on
                    // one resize never loses information for the next.
                    lvFilenames.Items[i].Text = GetReducedPath(GetFile(lvFilenames.Items[i]));
                }
            }
            finally
            {
                lvFilenames.EndUpdate();
            }
        }

        private string GetReducedPath(IFileDocumentProxy file)
        {
            // Ten pixels are kept free inside the first column so the shortened name does not
            // touch the column edge.
            return FilePathReducer.GetReducedFileName(lvFilenames.CreateGraphics(), lvFilenames.Font, file.FileName, lvFilenames.Columns[0].Width - 10);
        }

        private void lvFilenames_DragDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                // The FileDrop data is a string array of full paths, which goes through the same
                // checks as dialog-chosen files.
                string[] filenames = (string[])e.Data.GetData(DataFormats.FileDrop);
                AddFilesToListView(filenames);
            }
        }

        private void SetButtonsEnablement()
        {
            // Delete is available only when at least one row is selected; adding is always
            // available.
            bDeleteFilename.Enabled = lvFilenames.SelectedItems.Count > 0;
            tsmiDeleteFilenames.Enabled = bDeleteFilename.Enabled;
        }

        private static void ShowError(Exception exception, string errorActionDescription, IWin32Window parentForm)
        {
            ErrorInfoForm.ShowException(errorActionDescription, exception, parentForm);
        }

        /// <summary>
        /// Добавляет файл в список
        /// В случае успеха возвращает добавленный элемент
        /// </summary>
        /// <param name="file">Добавляемый файл</param>
        /// <returns></returns>
        private ListViewItem AddFileToListView(IFileDocumentProxy file)
        {
            var item = new ListViewItem(GetReducedPath(file));

            item.SubItems.Add(FileSizeTransformer.FileSizeToString(file.Size));

            item.Tag = file;

            return lvFilenames.Items.Add(item);
        }

        private bool CheckAddedFiles(IEnumerable<IFileDocumentProxy> files)
        {
            try
            {
                foreach (IFileDocumentProxy file in files)
                {
                    CheckAddedFile(file.FileName, file.Size);
                }
                // The limit applies to the combined size, e.g. 15 MiB already listed plus 6 MiB
                // being added gives 21 MiB, more than 20 MiB, so the whole batch is refused.
                long listFilesSize = lvFilenames.Items.Cast<ListViewItem>().Sum(i => ((IFileDocumentProxy)i.Tag).Size);
                long addFilesize = files.Sum(f => f.Size);
                if (listFilesSize + addFilesize > maxFileSize)
                {
                    throw new ApplicationException("Суммарный размер всех приложений не может быть более "
                                                   + FileSizeTransformer.FileSizeToString(maxFileSize) + ".");
                }
                return true;
            }
            catch (Exception ex)
            {
                ShowError(ex, addFilenameErrorDescription, this);
                return false;
            }
        }

        private void CheckAddedFile([NotNull] string fileName, long size)
        {
            // The duplicate test compares full file names exactly against rows already in the list
            // and throws at once, before the other checks.
            if (IsFilenameExistsInListView(fileName))
                throw new ApplicationException($"Файл \"{fileName}\" уже добавлен в список приложений.");

            // When several problems apply, each later check overwrites err, so a blocked extension
            // wins over an empty file, which wins over an oversized one.
            string err = string.Empty;
            if (size > maxFileSize)
                err = $"Слишком большой размер файла \"{fileName}\". Размер приложения не может быть более "
                      + FileSizeTransformer.FileSizeToString(maxFileSize) + ".";
            if (0 == size)
                err = $"Размер файла \"{fileName}\" равен 0. Приложение не может быть пустым.";

            // The leading dot is removed and the extension lower-cased for matching, so
            // "Setup.EXE" is blocked as "exe", while the message keeps "EXE" as written.
            string fileExtension = Path.GetExtension(fileName).TrimStart('.');
            if (Array.IndexOf(blockedExtensions, fileExtension.ToLowerInvariant()) >= 0)
                err = $"Отправка файлов с типом \"{fileExtension}\" запрещена.";

            if (!string.IsNullOrEmpty(err))
                throw new ApplicationException(err);
        }

        /// <summary>
        /// Caption passed to the error window whenever validation of added files fails.
        /// </summary>
        private const string addFilenameErrorDescription = "Ошибка при добавлении файла приложения";

        /// <summary>
        /// 20 × 1024 × 1024 = 20 971 520 bytes; the L suffix keeps the arithmetic in long. It
        /// bounds both a single file and the sum of all listed files.
        /// </summary>
        private const long maxFileSize = 20L * 1024 * 1024;

        /// <summary>
        /// Проверяет, имеется ли указанный файл в списке
        /// </summary>
        /// <param name="filename">Полное имя файла</param>
        /// <returns>True, если файл найден</returns>
        private bool IsFilenameExistsInListView(string filename)
        {
            return lvFilenames.Items.Cast<ListViewItem>().Any(lvi =>
            {
                IFileDocumentProxy file = GetFile(lvi);
                return lvi.Tag != null && file != null && file.FileName == filename;
            });
        }

        private void ListViews_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            SetButtonsEnablement();
        }

        private void lvElements_DragEnter(object sender, DragEventArgs e)
        {
            // Only file drops show the copy effect; any other dragged data is refused before
            // DragDrop is raised.
            e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
        }

        private void lvFilenames_ColumnWidthChanging(object sender, ColumnWidthChangingEventArgs e)
        {
            AdjustFilenamesInListView();
        }

        private void bAddFilename_Click(object sender, EventArgs e)
        {
            // The dialog allows multiple selection, so FileNames can hold several paths that are
            // validated as one batch.
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                AddFilesToListView(openFileDialog.FileNames);
            }
        }

        private void bDeleteFilename_Click(object sender, EventArgs e)
        {
            DeleteSelectedItemsFromListView(lvFilenames);
            SetButtonsEnablement();
        }

        /// <summary>
        /// Extensions without the dot, in lower case, because CheckAddedFile trims and lower-cases
        /// before searching this array.
        /// </summary>
        private static readonly string[] blockedExtensions =
        {
            "bat",
            "chm",
            "com",
            "eml",
            "exe",
            "hta",
            "js",
            "pif",
            "reg",
            "scr",
            "shb",
            "sms",
            "url",
            "vbs"
        };

        private static void DeleteSelectedItemsFromListView([NotNull] ListView listView)
        {
            if (listView.SelectedItems.Count == 0) return;

            // For a contiguous selection this is the index of the first selected row, e.g. rows 2,
            // 3 and 4 give 4 − 3 + 1 = 2, so after removal the row that followed the selection,
            // now at index 2, becomes selected.
            int lastFocusedItemIndex = listView.SelectedItems[listView.SelectedItems.Count - 1].Index - listView.SelectedItems.Count + 1;

            listView.BeginUpdate();
            try
            {
                foreach (ListViewItem li in listView.SelectedItems)
                {
                    listView.Items.Remove(li);
                }
                if (lastFocusedItemIndex >= 0 && listView.Items.Count > 0)
                {
                    // If the selection reached the end of the list, the index is clamped so the
                    // new last row is selected instead.
                    listView.Items[(lastFocusedItemIndex < listView.Items.Count ? lastFocusedItemIndex : listView.Items.Count - 1)].Selected = true;
                }
            }
            finally
            {
                listView.EndUpdate();
                // Refresh forces a repaint after EndUpdate so the removed rows disappear at once.
                listView.Refresh();
            }
        }

        #region Из дизайнера

        private OpenFileDialog openElementsDialog;
        /// <summary>
        /// Every row here has Text set to the shortened path, a second subitem with the formatted
        /// size, and Tag set to its IFileDocumentProxy, which the other members cast back without
        /// checking the type.
        /// </summary>
        private ListView lvFilenames;
        private Button bDeleteFilename;
        private Label lWelcomeFilenames;
        private OpenFileDialog openFileDialog;
        private ContextMenuStrip cmsFilenamesList;
        private ToolStripMenuItem tsmiDeleteFilenames;
        private GroupBox gbAttachments;
        private TableLayoutPanel tlpAttachments;
        private TableLayoutPanel tlpAttachmentsList;
        private ColumnHeader chAttachmentFilename;
        private ColumnHeader chSize;
        /// <summary>
        /// Owns the context menu and is handed to the tooltip helper, so both are disposed together
        /// with the control's components.
        /// </summary>
        private IContainer components;
        private ToolStripMenuItem tsmiAddFilenames;
        private Panel pAttachmentsControl;
        private Button bAddAttachment;

        /// <summary>
        /// Обязательный метод для поддержки конструктора - не изменяйте
        /// содержимое данного метода при помощи редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            gbAttachments = new GroupBox();
            tlpAttachments = new TableLayoutPanel();
            tlpAttachmentsList = new TableLayoutPanel();
            lvFilenames = new ListView();
            chAttachmentFilename = new ColumnHeader();
            chSize = new ColumnHeader();
            cmsFilenamesList = new ContextMenuStrip(components);
            tsmiAddFilenames = new ToolStripMenuItem();
            tsmiDeleteFilenames = new ToolStripMenuItem();
            pAttachmentsControl = new Panel();
            bDeleteFilename = new Button();
            bAddAttachment = new Button();
            lWelcomeFilenames = new Label();
            openElementsDialog = new OpenFileDialog();
            openFileDialog = new OpenFileDialog();
            gbAttachments.SuspendLayout();
            tlpAttachments.SuspendLayout();
            tlpAttachmentsList.SuspendLayout();
            cmsFilenamesList.SuspendLayout();
            pAttachmentsControl.SuspendLayout();
            SuspendLayout();
            //
            // gbAttachments
            //
            gbAttachments.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            gbAttachments.Controls.Add(tlpAttachments);
            gbAttachments.Location = new System.Drawing.Point(0, 0);
            gbAttachments.Margin = new Padding(0);
            gbAttachments.Name = "gbAttachments";
            gbAttachments.Size = new System.Drawing.Size(704, 162);
            gbAttachments.TabIndex = 1;
            gbAttachments.TabStop = false;
            gbAttachments.Text = "Приложения";
            //
            // tlpAttachments
            //
            tlpAttachments.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tlpAttachments.ColumnCount = 1;
            tlpAttachments.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tlpAttachments.Controls.Add(tlpAttachmentsList, 0, 1);
            tlpAttachments.Controls.Add(lWelcomeFilenames, 0, 0);
            tlpAttachments.Location = new System.Drawing.Point(12, 19);
            tlpAttachments.Name = "tlpAttachments";
            tlpAttachments.RowCount = 3;
            tlpAttachments.RowStyles.Add(new RowStyle());
            tlpAttachments.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tlpAttachments.RowStyles.Add(new RowStyle());
            tlpAttachments.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            tlpAttachments.Size = new System.Drawing.Size(680, 137);
            tlpAttachments.TabIndex = 3;
            //
            // tlpAttachmentsList
            //
            tlpAttachmentsList.ColumnCount = 2;
            tlpAttachmentsList.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tlpAttachmentsList.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 84F));
            tlpAttachmentsList.Controls.Add(lvFilenames, 0, 0);
            tlpAttachmentsList.Controls.Add(pAttachmentsControl, 1, 0);
            tlpAttachmentsList.Dock = DockStyle.Fill;
            tlpAttachmentsList.Location = new System.Drawing.Point(0, 13);
            tlpAttachmentsList.Margin = new Padding(0);
            tlpAttachmentsList.Name = "tlpAttachmentsList";
            tlpAttachmentsList.RowCount = 1;
            tlpAttachmentsList.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tlpAttachmentsList.Size = new System.Drawing.Size(680, 124);
            tlpAttachmentsList.TabIndex = 3;
            //
            // lvFilenames
            //
            lvFilenames.AllowDrop = true;
            lvFilenames.Columns.AddRange(new[]
            {
                this.chAttachmentFilename,
                this.chSize
            });
            lvFilenames.ContextMenuStrip = cmsFilenamesList;
            lvFilenames.Dock = DockStyle.Fill;
            lvFilenames.FullRowSelect = true;
            lvFilenames.GridLines = true;
            lvFilenames.HideSelection = false;
            lvFilenames.Location = new System.Drawing.Point(3, 3);
            lvFilenames.Name = "lvFilenames";
            lvFilenames.Size = new System.Drawing.Size(590, 118);
            lvFilenames.TabIndex = 0;
            lvFilenames.UseCompatibleStateImageBehavior = false;
            lvFilenames.View = View.Details;
            lvFilenames.Resize += lvFilenames_Resize;
            lvFilenames.DragDrop += lvFilenames_DragDrop;
            lvFilenames.ItemSelectionChanged += ListViews_ItemSelectionChanged;
            lvFilenames.DragEnter += lvElements_DragEnter;
            lvFilenames.ColumnWidthChanging += lvFilenames_ColumnWidthChanging;
            //
            // chAttachmentFilename
            //
            chAttachmentFilename.Text = "Имя файла";
            chAttachmentFilename.Width = 465;
            //
            // chSize
            //
            chSize.Text = "Размер";
            chSize.Width = 74;
            //
            // cmsFilenamesList
            //
            cmsFilenamesList.Items.AddRange(new ToolStripItem[]
            {
                tsmiAddFilenames,
                tsmiDeleteFilenames
            });
            cmsFilenamesList.Name = "cmsList";
            cmsFilenamesList.Size = new System.Drawing.Size(170, 48);
            //
            // tsmiAddFilenames
            //
            tsmiAddFilenames.Name = "tsmiAddFilenames";
            tsmiAddFilenames.ShortcutKeys = Keys.Insert;
            tsmiAddFilenames.Size = new System.Drawing.Size(169, 22);
            tsmiAddFilenames.Text = "Д&обавить...";
            tsmiAddFilenames.Click += bAddFilename_Click;
            //
            // tsmiDeleteFilenames
            //
            tsmiDeleteFilenames.Name = "tsmiDeleteFilenames";
            tsmiDeleteFilenames.ShortcutKeys = Keys.Delete;
            tsmiDeleteFilenames.Size = new System.Drawing.Size(169, 22);
            tsmiDeleteFilenames.Text = "&Удалить";
            tsmiDeleteFilenames.Click += bDeleteFilename_Click;
            //
            // pAttachmentsControl
            //
            pAttachmentsControl.Controls.Add(bDeleteFilename);
            pAttachmentsControl.Controls.Add(bAddAttachment);
            pAttachmentsControl.Dock = DockStyle.Fill;
            pAttachmentsControl.Location = new System.Drawing.Point(596, 0);
            pAttachmentsControl.Margin = new Padding(0);
            pAttachmentsControl.Name = "pAttachmentsControl";
            pAttachmentsControl.Size = new System.Drawing.Size(84, 124);
            pAttachmentsControl.TabIndex = 7;
            //
            // bDeleteFilename
            //
            bDeleteFilename.Location = new System.Drawing.Point(4, 32);
            bDeleteFilename.Name = "bDeleteFilename";
            bDeleteFilename.Size = new System.Drawing.Size(80, 23);
            bDeleteFilename.TabIndex = 1;
            bDeleteFilename.Text = "Удалить";
            bDeleteFilename.UseVisualStyleBackColor = true;
            bDeleteFilename.Click += bDeleteFilename_Click;
            //
            // bAddAttachment
            //
            bAddAttachment.Location = new System.Drawing.Point(4, 3);
            bAddAttachment.Name = "bAddAttachment";
            bAddAttachment.Size = new System.Drawing.Size(80, 23);
            bAddAttachment.TabIndex = 0;
            bAddAttachment.Text = "Добавить...";
            bAddAttachment.UseVisualStyleBackColor = true;
            bAddAttachment.Click += bAddFilename_Click;
            //
            // lWelcomeFilenames
            //
            lWelcomeFilenames.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lWelcomeFilenames.AutoEllipsis = true;
            lWelcomeFilenames.AutoSize = true;
            lWelcomeFilenames.Location = new System.Drawing.Point(0, 0);
            lWelcomeFilenames.Margin = new Padding(0);
            lWelcomeFilenames.Name = "lWelcomeFilenames";
            lWelcomeFilenames.Size = new System.Drawing.Size(680, 13);
            lWelcomeFilenames.TabIndex = 0;
            lWelcomeFilenames.Text = "При необходимости добавьте файлы.";
            //
            // openFileDialog
            //
            openFileDialog.Filter = "Все файлы (*.*)|*.*";
            openFileDialog.Multiselect = true;
            openFileDialog.SupportMultiDottedExtensions = true;
            openFileDialog.Title = "Укажите файлы с неформализованными приложениями к сведениям";
            //
            // openElementsDialog
            //
            openElementsDialog.Filter = "Пачки сведений ПФР (*.xml)|*.xml|Все файлы (*.*)|*.*";
            openElementsDialog.Multiselect = true;
            openElementsDialog.SupportMultiDottedExtensions = true;
            openElementsDialog.Title = "Укажите файлы, в которых находятся пачки индивидуальных сведений и АДВ-пачка";
            //
            // AttachmentsControl
            //
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(gbAttachments);
            DoubleBuffered = true;
            MinimumSize = new Size(50, 50);
            Name = "AttachmentsControl";
            Padding = new Padding(10, 5, 10, 0);
            Size = new Size(704, 167);
            gbAttachments.ResumeLayout(false);
            tlpAttachments.ResumeLayout(false);
            tlpAttachments.PerformLayout();
            tlpAttachmentsList.ResumeLayout(false);
            cmsFilenamesList.ResumeLayout(false);
            pAttachmentsControl.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion
    }
}
