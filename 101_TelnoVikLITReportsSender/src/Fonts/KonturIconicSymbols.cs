/*
 * Holds icon glyphs as one-character strings, each a code point in the Unicode Private Use Area
 * starting at U+E001. These code points carry no standard meaning, so a control shows the intended
 * icon only when its font defines these glyphs; with another font it may show an empty box or
 * nothing. Because the values are const, they are compiled into every assembly that uses them, so
 * changing one means rebuilding those callers.
 */
namespace TelnoVik.LIT.ReportsSender.Fonts
{
    /// <summary>
    /// Согласно требованиям UX необходимо использовать специально подобранный набор иконок, а не абы что
    /// </summary>
    public static class KonturIconicSymbols
    {
        /// <summary>
        /// The first value is U+E001; U+E000 has no constant here.
        /// </summary>
        public const string Circle = "\ue001";
        public const string Cloud = "\ue002";
        public const string Underline = "\ue003";
        public const string Error = "\ue004";
        public const string Warning = "\ue005";
        public const string OK = "\ue006";
        public const string Star = "\ue007";
        public const string Fired = "\ue008";
        public const string Magnifier = "\ue009";
        public const string Certificate = "\ue00a";
        public const string Smile = "\ue00b";
        public const string Sad = "\ue00c";
        public const string Add = "\ue00d";
        public const string Delete = "\ue00e";
        public const string Edit = "\ue00f";
        public const string Print = "\ue010";
        public const string Mail = "\ue011";
        public const string Cancel = "\ue012";
        public const string Forward = "\ue013";
        public const string Backward = "\ue014";
        public const string Download = "\ue015";
        public const string Tag = "\ue016";
        public const string Video = "\ue017";
        public const string Settings = "\ue018";
        public const string Card = "\ue019";
        public const string Import = "\ue01a";
        public const string List = "\ue01b";
        public const string Groups = "\ue01c";
        public const string Menu = "\ue01d";
        public const string Remove = "\ue01e";
        public const string UpDown = "\ue01f";
        public const string User = "\ue020";
        /// <summary>
        /// Values rise by one, but U+E021, between User and Trashcan, has no constant, so code that
        /// walks the range must not assume every code point is present.
        /// </summary>
        public const string Trashcan = "\ue022";
        public const string Calendar = "\ue023";
        public const string Document = "\ue024";
        public const string NewDocument = "\ue025";
        public const string DuplicateDocument = "\ue026";
        public const string Export = "\ue027";
        public const string Folder = "\ue028";
        public const string Refresh = "\ue029";
        public const string Sum = "\ue02a";
        public const string Shipment = "\ue02b";
        public const string Upload = "\ue02c";
        public const string Unlock = "\ue02d";
        public const string Lock = "\ue02e";
        public const string Documents = "\ue02f";
        public const string Clear = "\ue030";
        /// <summary>
        /// The DocumentType constants take the consecutive code points U+E031 to U+E035;
        /// DocumentTypeRtf sits apart at U+E064.
        /// </summary>
        public const string DocumentTypeDoc = "\ue031";
        public const string DocumentTypePdf = "\ue032";
        public const string DocumentTypeTxt = "\ue033";
        public const string DocumentTypeXls = "\ue034";
        public const string DocumentTypeXml = "\ue035";
        public const string Function = "\ue036";
        public const string Help = "\ue037";
        /// <summary>
        /// Help, Help2 and Help3 are separate code points, U+E037, U+E038 and U+E055, each its own
        /// glyph.
        /// </summary>
        public const string Help2 = "\ue038";
        public const string Exit = "\ue039";
        public const string Facebook = "\ue03a";
        public const string Phone = "\ue03b";
        public const string Twitter = "\ue03c";
        public const string VKontakte = "\ue03d";
        public const string Grid = "\ue03e";
        public const string Infinity = "\ue03f";
        public const string Arrow1Down = "\ue040";
        public const string Arrow1Right = "\ue041";
        public const string Arrow1Up = "\ue042";
        public const string Invisible = "\ue043";
        public const string Visible = "\ue044";
        public const string Attachment = "\ue045";
        public const string Money = "\ue046";
        public const string Statistics = "\ue047";
        public const string Ellipsis = "\ue048";
        public const string Splitter = "\ue049";
        public const string Arrow2Right = "\ue04a";
        public const string Arrow2Left = "\ue04b";
        public const string Arrow2Down = "\ue04c";
        public const string Arrow2Up = "\ue04d";
        public const string MapPin = "\ue04e";
        /// <summary>
        /// Arrow1Left is U+E04F and is listed after MapPin, so the four Arrow1 directions are not
        /// adjacent code points.
        /// </summary>
        public const string Arrow1Left = "\ue04f";
        public const string Skip = "\ue050";
        public const string Back = "\ue051";
        public const string Redo = "\ue052";
        public const string Undo = "\ue053";
        /// <summary>
        /// Comment and Comment2 are distinct code points, U+E054 and U+E05D.
        /// </summary>
        public const string Comment = "\ue054";
        public const string Help3 = "\ue055";
        public const string Odnoklassniki = "\ue056";
        public const string Youtube = "\ue057";
        public const string Arrow3Down = "\ue058";
        public const string Arrow3Up = "\ue059";
        public const string CoinColumns = "\ue05a";
        public const string UserSettings = "\ue05b";
        public const string Home = "\ue05c";
        public const string Comment2 = "\ue05d";
        public const string RSS = "\ue05e";
        public const string AutoDocument = "\ue05f";
        public const string Filter = "\ue060";
        public const string NewWindow = "\ue061";
        public const string Hyperlink = "\ue062";
        public const string GooglePlus = "\ue063";
        public const string DocumentTypeRtf = "\ue064";
        public const string Arrow3Left = "\ue065";
        public const string Arrow3Right = "\ue066";
        public const string Enter = "\ue067";
        /// <summary>
        /// CircleSmall, U+E068, is a separate code point from Circle, U+E001.
        /// </summary>
        public const string CircleSmall = "\ue068";
        public const string Computer = "\ue069";
        public const string Android = "\ue06a";
        public const string Pin = "\ue06b";
        public const string Alarm = "\ue06c";
        public const string LeftRight = "\ue06d";
        public const string Lamp = "\ue06e";
        public const string Information = "\ue06f";
        public const string Heart = "\ue070";
        public const string Hourglass = "\ue071";
        public const string Instagram = "\ue072";
        public const string Like = "\ue073";
        public const string Dislike = "\ue074";
        public const string Marker = "\ue075";
        public const string ToArchive = "\ue076";
        public const string FromArchive = "\ue077";
        /// <summary>
        /// Mail, Mail2, MailIn and MailOut are four distinct code points; Mail is U+E011, and the
        /// other three are U+E078 to U+E07A.
        /// </summary>
        public const string Mail2 = "\ue078";
        public const string MailIn = "\ue079";
        /// <summary>
        /// MailOut, U+E07A, is the highest value here; a new constant needs a code point the font
        /// defines, not merely the next number.
        /// </summary>
        public const string MailOut = "\ue07a";
    }
}
