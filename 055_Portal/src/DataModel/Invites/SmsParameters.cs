/*
 * SMS settings made of a template text, a template id and named template variables.
 */
using System.Collections.Generic;

namespace Portal.DataModel.Invites
{
    public class SmsParameters
    {
        public string Template { get; set; }
        public string SmsTemplateId { get; set; }
        public Dictionary<string, string> SmsTemplateVariables { get; set; }
    }
}
