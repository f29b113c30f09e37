using System;

namespace Kontur.FormsClassification.Core.Printing
{
    /// <summary>
    /// Способ отправки исходного файла
    /// </summary>
    public class PrintOption
    {
        /// <summary>
        /// Печатающее устройство
        /// </summary>
        public string PrintTechnology {get; set; }
        
        
        /// <summary>
        /// Формат
        /// </summary>
        public string Format { get; set;}
        
        
        /// <summary>
        /// Варианты
        /// </summary>
        public string[] Options {get; set;}
        
        /// <summary>
        /// Ограничение по размеру полезного контента
        /// </summary>
        public int? SizeLimitMb { get; set; }

        /// <summary>
        /// xslt шаблон для генерации xml
        /// </summary>
        public string TemplatePath { get; set; }

        /// <summary>
        /// Options must be non-null here, because string.Join throws on a null array. A null
        /// SizeLimitMb prints as empty, and TemplatePath is not included.
        /// </summary>
        public override string ToString()
        {
            return String.Format("(Technology: {0}, Format: {1}, Options: [{2}]), SizeLimit: {3}", PrintTechnology, Format, string.Join(", ", Options), SizeLimitMb);
        }
    }
}
