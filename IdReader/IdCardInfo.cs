/*
 * Holds the text fields read from an ID card and turns them into a flat JSON object. ToString
 * reflects over the class's own public instance properties, so any property added here appears in
 * the output with no further change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;

namespace IdReader
{
    class IdCardInfo
    {
        public string certType { get; set; }

        public string Name { get; set; }
        public string custName { get; set; }

        public string Activity { get; set; }
        public string ActivityFrom { get; set; }
        public string ActivityL { get; set; }
        public string ActivityLTo { get; set; }

        public string gender { get; set; }

        public string nation { get; set; }

        public string birthday { get; set; }

        public string born { get; set; }

        public string address { get; set; }

        public string certiNumber { get; set; }

        public string Police { get; set; }

        public string Sex { get; set; }

        public string photo { get; set; }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder("{");
            Type type = typeof(IdCardInfo);
            System.Reflection.PropertyInfo[] pis = type.GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
            foreach (System.Reflection.PropertyInfo pi in pis)
            {
                sb.Append("\"");
                sb.Append(pi.Name);
                sb.Append("\":");
                // Each property becomes a "name":value pair. A null value is written as an empty
                // JSON string, and every value is escaped by JsonConvert.ToString.
                sb.Append(JsonConvert.ToString(pi.GetValue(this, null) ?? ""));
                sb.Append(",");
            }
            // Drops the comma after the last pair. The class always has properties, so there is
            // always a comma to remove.
            sb.Remove(sb.Length - 1, 1);
            sb.Append("}");
            return sb.ToString();
        }
    }
}
