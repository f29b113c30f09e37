/*
 * Exercises the sender's own WinForms controls, one rule each: a combo box that maps captions to
 * sets of values, a digit-cell text box that filters typed and pasted input, a command list box
 * that raises its link event only for clicks on the link line, a certificate list rebuilt from
 * saved columns, and a wait cursor used off the window thread. The private subclasses at the end
 * reach protected handlers (key press, paste, draw, mouse click). The tests therefore feed events
 * straight in, with no real input and no message loop. The holder is a fixed command stub for the
 * list box.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using TelnoVik.LIT.ReportsSender.AddReports.CommandHolder;
using TelnoVik.LIT.ReportsSender.Gui;
using TelnoVik.LIT.ReportsSender.Gui.CertificateForm;
using TelnoVik.LIT.ReportsSender.Gui.CommandListBox;
using TelnoVik.LIT.ReportsSender.Gui.TextBoxes;
using TelnoVik.LIT.ReportsSender.Settings.ViewSettings;
using Xunit;

namespace Tests.ReportsSender
{
    /// <summary>The Reports sender's own controls, on the rules the windows built on them rest on.</summary>
    public class ControlsTests
    {
        /// <summary>
        /// xUnit makes a new instance for every test, so the display setup runs before each one.
        /// </summary>
        public ControlsTests()
        {
            TestDisplay.Ensure();
        }

        [Fact]
        public void ComboBoxSelectsTheLastCaptionHoldingTheValueAndNeverTheAnyCaption()
        {
            using (var comboBox = new ComboBoxUserFriendly<DayOfWeek>())
            {
                // Added through Items rather than through Add, this caption carries no values, so
                // selecting it yields an empty set, as the assert below checks.
                comboBox.Items.Add("любой");
                comboBox.Add("Рабочие", DayOfWeek.Monday, DayOfWeek.Tuesday, DayOfWeek.Wednesday, DayOfWeek.Thursday, DayOfWeek.Friday);
                comboBox.Add("Понедельник", DayOfWeek.Monday);
                comboBox.Add("Выходные", DayOfWeek.Saturday, DayOfWeek.Sunday);
                comboBox.SelectedIndex = 0;
                Assert.Empty(comboBox.GetValuesForSelectedItem());

                // Monday is held by both "Рабочие" and "Понедельник", and the later-added caption
                // wins. Tuesday is held only by "Рабочие", whose first value is Monday, the first
                // one given to Add.
                comboBox.SelectLastItemBy(DayOfWeek.Monday);
                Assert.Equal("Понедельник", comboBox.Text);
                comboBox.SelectLastItemBy(DayOfWeek.Tuesday);
                Assert.Equal("Рабочие", comboBox.Text);
                Assert.Equal(DayOfWeek.Monday, comboBox.GetFirstValueForSelectedItem());

                // A value no caption holds leaves the choice as it was; the "any" caption is not taken for it.
                comboBox.SelectLastItemBy((DayOfWeek)42);
                Assert.Equal("Рабочие", comboBox.Text);
            }
        }

        [Fact]
        public void DigitalCellTextBoxRefusesOtherCharactersTypedAndKeepsOnlyTheDigitsPasted()
        {
            // The mask "###-##" has five digit places, so the five digits pasted below fill it.
            using (var textBox = new TypedDigitalCellTextBox {CellMask = "###-##"})
            {
                // Type returns Handled, so true means refused: the letter, the dash and the space
                // are refused, while a digit and backspace pass.
                Assert.True(textBox.Type('a'));
                Assert.True(textBox.Type('-'));
                Assert.True(textBox.Type(' '));
                Assert.False(textBox.Type('7'));
                Assert.False(textBox.Type('\b'));

                // Only 1, 2, 3, 4 and 5 survive; Text may carry the mask's dash, which is stripped
                // before comparing.
                textBox.Paste("1a2-b 345x");
                Assert.Equal("12345", textBox.Text.Replace("-", ""));
                Assert.True(textBox.MaskIsCompleted);
                // A paste with no digit at all leaves the box empty rather than keeping the
                // earlier 12345.
                textBox.Paste("no digits");
                Assert.True(textBox.IsEmpty);
            }
        }

        [Fact]
        public void CommandListBoxTellsOfItsLinkOnlyWhenTheLinkItselfIsClicked()
        {
            using (var form = new Form {ClientSize = new Size(400, 300)})
            using (var listBox = new ClickedCommandListBox {Dock = DockStyle.Fill})
            {
                form.Controls.Add(listBox);
                form.Show();
                // Only this holder has a link; the second has none, so no click on it may raise
                // the event.
                var withLink = new Holder("Отчет", new CommandLinkData("Указать организацию", AddDocumentLinkDataAction.OrganizationMissing, null));
                var withoutLink = new Holder("Письмо", null);
                listBox.Add(withLink);
                listBox.Add(withoutLink);
                var clicked = new List<CommandLinkData>();
                listBox.CommandLinkClicked += (sender, args) => clicked.Add(args.LinkData);
                // Every entry is drawn before any click is sent, as it would be on screen before a
                // user could click.
                listBox.DrawAll();
                var first = listBox.GetItemRectangle(0);
                var second = listBox.GetItemRectangle(1);

                // The link is the last line of the first entry, at its left: below it, right of it or on the title
                // nothing is told.
                listBox.ClickAt(new Point(first.Left + 12, first.Top + 5));
                listBox.ClickAt(new Point(first.Right - 5, first.Bottom - 5));
                listBox.ClickAt(new Point(second.Left + 12, second.Bottom - 5));
                Assert.Empty(clicked);

                // Aims at mid-height of a line one font high ending three pixels above the entry's
                // bottom: with a 15-pixel font and a bottom at 60, y = 60 - 3 - 7 = 50.
                listBox.ClickAt(new Point(first.Left + 12, first.Bottom - 3 - listBox.Font.Height / 2));
                Assert.Equal(new[] {withLink.ActionLink}, clicked);
                form.Close();
            }
        }

        [Fact]
        public void ListIsBuiltFromSavedColumnsWhoseSortColumnTheListNoLongerHas()
        {
            // The provider has no column named "Удаленный", which the saved list below uses as its
            // sort column.
            using (var listView = new CertificateListView {ColumnsProvider = new CertificateColumnsProvider()})
            {
                listView.InitItemsModel(certificate => certificate.FIO);
                var saved = new ColumnsSettingsList("Сертификаты", new[]
                    {
                        ColumnSettings.CreateVisibleWithAscendingSortOrder("Удаленный", 100),
                        ColumnSettings.CreateVisible(CertificateColumn.ColumnName, 120)
                    });

                listView.RebuildColumns(saved, true);

                // The unknown sort column is dropped without error, and only the known column is
                // shown, under the header "ФИО".
                Assert.Equal(new[] {"ФИО"}, listView.Columns.Cast<ColumnHeader>().Select(header => header.Text));
            }
        }

        [Fact]
        public void WaitCursorOnAWorkerDoesNotWaitForTheWindowsThread()
        {
            using (var form = new Form())
            {
                form.Show();
                // This thread owns the window and pumps nothing meanwhile, as when it waits for the cursor's lock itself.
                var worker = new Thread(() => { using (new WaitCursor()) { } }) {IsBackground = true};
                worker.Start();
                // The result is taken before any pumping, so it is true only if the wait cursor
                // finished without help from the window thread.
                var finished = worker.Join(TimeSpan.FromSeconds(10));
                // Messages are then pumped until the worker ends and once more, so anything it
                // posted to the window is applied before the cursor is checked.
                while (!worker.Join(10))
                    Application.DoEvents();
                Application.DoEvents();

                Assert.True(finished);
                Assert.Equal(Cursors.Default, form.Cursor);
                form.Close();
            }
        }

        private sealed class TypedDigitalCellTextBox : DigitalCellTextBox
        {
            /// <summary>Types the character into the first cell; true when it is refused.</summary>
            public bool Type(char character)
            {
                // The key is sent to the first inner cell box, as if typed into it; the handler
                // sets Handled to refuse the character.
                var args = new KeyPressEventArgs(character);
                TextBox_KeyPress(InnerTextBoxList[0], args);
                return args.Handled;
            }

            public void Paste(string text) => TextBox_Pasted(InnerTextBoxList[0], new ClipboardEventArgs(text));
        }

        private sealed class ClickedCommandListBox : CommandListBox
        {
            public void DrawAll()
            {
                // Math.Max keeps the bitmap at least 1×1, since a Bitmap cannot be made with a
                // zero width or height.
                using (var bitmap = new Bitmap(Math.Max(1, Width), Math.Max(1, Height)))
                using (var graphics = Graphics.FromImage(bitmap))
                    for (var index = 0; index < Items.Count; index++)
                        OnDrawItem(new DrawItemEventArgs(graphics, Font, GetItemRectangle(index), index, DrawItemState.None));
            }

            /// <summary>
            /// A single left click at the point, sent straight to the handler.
            /// </summary>
            public void ClickAt(Point point) => OnMouseClick(new MouseEventArgs(MouseButtons.Left, 1, point.X, point.Y, 0));
        }

        /// <summary>
        /// A fixed command for the list box; only the title and the link differ between instances.
        /// </summary>
        private sealed class Holder : ICommandHolderWithAction
        {
            public Holder(string title, CommandLinkData link)
            {
                Title = title;
                ActionLink = link;
            }

            /// <summary>
            /// The empty delegate keeps the event from ever being null when raised.
            /// </summary>
            public event Action<ICommandHolder> OnChanged = delegate { };

            public Image Image => null;
            public string Title { get; }
            public string Description => "описание";
            public string StatusText => "Ошибка";
            public CommandLinkData ActionLink { get; }

            public string GetToolTipText() => Title;
        }
    }
}
