using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Xml;

using Kontur.FormsClassification.Trash;

namespace Kontur.Forms.LegacyPropertiesCollectors.Highlander.BL.Tools
{
    /// <summary>
    /// Forward-only reader over an XmlReader. Each Read advances the stream only as far as needed,
    /// so calls are served in document order and values already passed come from the cache.
    /// </summary>
    public class XmlRequisiteReaderLegacy
    {
        /// <summary>
        /// Позволяет проверить текущий тип ноды, её имя, её значение и текущий путь прочитанных нод.
        /// </summary>
        /// <param name="currentNodeType">Тип текущей ноды</param>
        /// <param name="localName">Локальное имя текущей ноды (только имя без префикса)</param>
        /// <param name="value">Значение, если таковое имеется</param>
        /// <param name="currentPath">Полный путь до данного реквизита</param>
        public delegate bool FilterFunc(XmlNodeType currentNodeType, string localName, string value, LinkedList<string> currentPath);

        public XmlRequisiteReaderLegacy(XmlReader xmlReader, FilterFunc canAddCheck, IClassificationTrash classificationTrash, int gfv)
            : this(xmlReader, classificationTrash, gfv, null)
        {
            this.filterPassed = canAddCheck;
        }
        
        /// <summary>
        /// Пути, на которых чтение останавливается, определяются версией формата.
        /// </summary>
        /// <param name="gfv">Версия ФНС для которой происходит анализ документа</param>
        /// <param name="absoluteRequisites">Реквизиты, которые следует найти в документе по абсолютному пути к атрибуту или значению элемента.
        /// Словарь, в котором Key это ключ, под которым реквизит будет возвращён в результирующем NameValueCollection, а Value это абсолютный путь вида Файл/Документ@ПериодОтч или Файл/Документ/НалПер</param>
        public XmlRequisiteReaderLegacy(XmlReader xmlReader, IClassificationTrash classificationTrash, int gfv, Dictionary<string, string> absoluteRequisites = null)
        {
            this.classificationTrash = classificationTrash;
            this.xmlReader = xmlReader;
            stoppedPaths = GetStoppedPaths(gfv);
            // Several result keys may share one path, so the map goes from path to the set of key
            // names.
            absolutePaths = absoluteRequisites == null ? null : BuildAbsolutePaths(absoluteRequisites);
            absoluteRequisitesCount = absoluteRequisites?.Count ?? 0;
        }

        private static Dictionary<string, HashSet<string>> BuildAbsolutePaths(Dictionary<string, string> absoluteRequisites)
        {
            var absolutePaths = new Dictionary<string, HashSet<string>>();
            foreach (var kvp in absoluteRequisites)
            {
                var name = kvp.Key;
                var path = kvp.Value;
                HashSet<string> names;
                if (!absolutePaths.TryGetValue(path, out names))
                {
                    absolutePaths.Add(path, names = new HashSet<string>());
                }
                names.Add(name);
            }

            return absolutePaths;
        }

        /// <summary>
        /// Позволяет прочитать первый не-пустой параметр из указанных
        /// </summary>
        public string ReadFirstAvailable(params string[] names)
        {
            if (names == null)
                return null;

            return names.Select(Read).FirstOrDefault(v => v != null);
        }

        public NameValueCollection ReadAbsoluteRequisites()
        {
            // Stops once every requested key has a value or the document ends. It does not check
            // the stop flag, so it can read past a stop path.
            ReadWhile(() => absoluteRequisitesCache.Count < absoluteRequisitesCount);
            return absoluteRequisitesCache;
        }

        /// <summary>
        /// Прочитать реквизит
        /// </summary>
        /// <param name="name">Имя прочитываемого реквизита</param>
        public string Read(string name)
        {
            if (name == null)
                return null;

            // After a stop path is reached, names not yet cached return null without further
            // reading.
            ReadWhile(() => requisiteCache[name] == null && !stop);
            return requisiteCache[name];
        }

        /// <summary>
        /// Читать реквизиты, пока выполняется условие
        /// </summary>
        private void ReadWhile(System.Func<bool> condition)
        {
            while (condition() && xmlReader.Read())
            {
                switch (xmlReader.NodeType)
                {
                    case XmlNodeType.Element:
                        // Uses the qualified name, so prefixes are part of every path key.
                        pathList.AddLast(xmlReader.Name);
                        if (StopRead())
                        {
                            // The stopping element is kept in pathList and its attributes are not
                            // read, so the matching end element still pops it; an empty one has no
                            // end element and is popped here.
                            this.stop = true;
                            if (xmlReader.IsEmptyElement)
                                pathList.RemoveLast();
                        }
                        else
                        {
                            //// кладём информацию, что появилась новая нода
                            //// ключ: ИмяРодителя/ТекущееИмя
                            //// значение: поле, сигнализирующее, что нода найдена в xml
                            if (pathList.Last.Previous != null) // может случиться, что pathList.Last.Previous будет равно null, к примеру, когда встречаем корневой узел. 
                            {
                                // The "exists" marker is never overwritten, so it also stays when
                                // the same pair repeats.
                                Add(pathList.Last.Previous.Value + "/" + pathList.Last.Value, "exists", false);
                            }

                            string absolutePath = null;
                            if (absolutePaths != null && absolutePaths.Count > 0)
                            {
                                absolutePath = string.Join("/", pathList.ToArray());
                            }

                            //// Обрабатываем атрибуты
                            while (xmlReader.MoveToNextAttribute())
                            {
                                string name = xmlReader.Name;
                                string value = xmlReader.Value;

                                // Attribute keys keep the first occurrence: bare name,
                                // element@name and parent/element@name.
                                if(filterPassed == null || filterPassed(XmlNodeType.Attribute, name, value, pathList))
                                {
                                    Add(name, value);
                                    string str;
                                    str = pathList.Last.Value + "@" + name;
                                    Add(str, value);
                                    if (pathList.Last.Previous != null)
                                    {
                                        str = pathList.Last.Previous.Value + "/" + pathList.Last.Value + "@" + name;
                                        Add(str, value);
                                    }

                                    if (absolutePaths != null && absolutePaths.Count > 0)
                                    {
                                        var key = absolutePath + "@" + name;
                                        HashSet<string> names;
                                        if (absolutePaths.TryGetValue(key, out names))
                                        {
                                            AddAbsolute(names, value);
                                        }
                                    }
                                }

                            }

                            //// вернуться к элементу
                            xmlReader.MoveToElement();

                            // Empty elements produce no EndElement node, so the path is popped
                            // here to stay balanced.
                            if (xmlReader.IsEmptyElement)
                            {
                                //// покинуть элемент, если он пуст
                                pathList.RemoveLast();
                            }
                        }
                        break;

                    case XmlNodeType.Text:
                        string strValue = xmlReader.Value;

                        // Text before the root element would make pathList.Last null; here text is
                        // assumed to sit inside an element.
                        var currentName = pathList.Last.Value;
                        if(filterPassed == null ||  filterPassed(XmlNodeType.Element, currentName, strValue, pathList))
                        {
                            Add(currentName, strValue);

                            if (pathList.Last.Previous != null)
                            {
                                var parentKey = pathList.Last.Previous.Value + "/" + currentName;
                                // Only the parent/child key is replaced, so it holds the last text
                                // value, while the bare name keeps the first.
                                Add(parentKey, strValue, true);
                            }

                            if (absolutePaths != null && absolutePaths.Count > 0)
                            {
                                var key = string.Join("/", pathList.ToArray());
                                HashSet<string> names;
                                if (absolutePaths.TryGetValue(key, out names))
                                {
                                    AddAbsolute(names, strValue);
                                }
                            }
                        }

                        break;

                    case XmlNodeType.EndElement:
                        pathList.RemoveLast();
                        break;
                }
            }
        }

        /// <summary>
        /// Добавляет реквизит в кэш, если он не добавлен, либо заменяет значение, если это разрешено
        /// </summary>
        private void Add(string name, string value, bool replaceIfExist = false)
        {
            // Null is used to mean a missing key, so a value stored as null can be added again.
            if(requisiteCache[name] == null)
            {
                requisiteCache.Add(name, value);
            }
            else if(replaceIfExist)
            {
                requisiteCache[name] = value;
            }
        }

        /// <summary>
        /// Добавляет абсолютный реквизит в абсолютном кэше
        /// </summary>
        private void AddAbsolute(HashSet<string> names, string value)
        {
            foreach (var name in names)
            {
                // The first value found for each absolute key wins, and each key counts once
                // toward absoluteRequisitesCount.
                if (absoluteRequisitesCache[name] == null)
                {
                    absoluteRequisitesCache.Add(name, value);
                }
            }
        }

        private bool StopRead()
        {
            // The full path is rebuilt for every element, so the cost grows with nesting depth.
            var strPath = string.Join("/", pathList.ToArray());

            return stoppedPaths.Any(p => p == strPath);
        }

        private string[] GetStoppedPaths(int gfv)
        {
            return classificationTrash.GetStoppedPathsForPropertiesReader(gfv);
        }

        private readonly XmlReader xmlReader;
        private readonly LinkedList<string> pathList = new LinkedList<string>();
        /// <summary>
        /// Keys are compared case-sensitively with the invariant culture. The absolute cache uses
        /// the default comparer, which ignores case.
        /// </summary>
        private readonly NameValueCollection requisiteCache = new NameValueCollection(System.StringComparer.InvariantCulture);
        private readonly Dictionary<string, HashSet<string>> absolutePaths;
        private readonly NameValueCollection absoluteRequisitesCache = new NameValueCollection();
        private readonly FilterFunc filterPassed;

        private readonly int absoluteRequisitesCount;
        private readonly IClassificationTrash classificationTrash;

        private readonly string[] stoppedPaths;
        private bool stop;
    }
}
