/*
 * Maps type names from a TypeDescription to checking classes and builds an instance for a given
 * description. One shared instance is created lazily under a lock on the class's Type object.
 * GetItem then looks up the description's name and creates the mapped class, or DefaultType when
 * the name is unknown.
 */
using System.Collections;
using TelnoVik.LIT.DOM.FastChecker;

namespace TelnoVik.LIT.DOM.Types.System
{
    public class CheckUpTypesCollection
    {
        public Hashtable types;

        private static CheckUpTypesCollection instance;

        public CheckUpTypesCollection()
        {
            // Several names may map to one class, as the two DigitCodeType entries and the two
            // StringType entries do; the created objects then differ only through the description
            // passed to them.
            types = new Hashtable
                        {
                            {"ft:I1", typeof (IdFileType)},
                            {"ft:I2", typeof (IdDocType)},
                            {"ft:I3", typeof (InnulType)},
                            {"ft:I4", typeof (KppType)},
                            {"ft:I5", typeof (InnflType)},
                            {"ft:I6", typeof (DigitCodeType)},
                            {"ft:I7", typeof (DigitCodeType)},
                            {"ft:Imns", typeof (IdPolType)},
                            {"ft:D", typeof (DateType)},
                            {"ft:T", typeof (StringType) },
                            {"ft:T2", typeof(StringType) },
                            {"ft:N", typeof(Decimal2Type)},
                            {"ft:K", typeof(DictionaryType)},
                            {"ft:A", typeof(AddressType)},
                            {"ft:Year", typeof(YearType)},
                            {"ft:Okato", typeof(OkatoType)}
                        };
        }

        public static CheckUpTypesCollection Instance
        {
            get
            {
                lock (typeof (CheckUpTypesCollection))
                {
                    return instance ?? (instance = new CheckUpTypesCollection());
                }
            }
        }

        public BaseType GetItem(TypeDescription typeDescription)
        {
            string name = typeDescription.Name;
            if (types.Contains(name))
            {
                var type = (global::System.Type)types[name];
                // CreateInstance needs a constructor taking a TypeDescription; e.g. "ft:D" yields
                // new DateType(typeDescription), which skips the future-date check.
                return (BaseType) global::System.Activator.CreateInstance(type, typeDescription);
            }
            return (BaseType) global::System.Activator.CreateInstance(typeof (DefaultType), typeDescription);
        }
    }
}
