/*
 * Serializable description of a chosen filter: a key, the selected values, each with a display
 * label and query fragment, and a list of additional queries, all mapped to lower camel case JSON
 * names.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace RenleMex.BuyerApp.Core.Data
{
    public class SelectedFacet
    {
        public SelectedFacet(string key, IReadOnlyList<Value> values)
        {
            Key = key;
            Values = values;
            // This constructor starts AdditionalQuery as an empty list, while the parameterless
            // one leaves it null until deserialization sets it.
            AdditionalQuery = new List<AdditionalQuery>();
        }

        public SelectedFacet(string key, IReadOnlyList<Value> values, IList<AdditionalQuery> additionalQuery)
        {
            Key = key;
            Values = values;
            AdditionalQuery = additionalQuery;
        }

        public SelectedFacet()
        {
        }

        [JsonProperty("key")]
        public string Key { get; set; }

        [JsonProperty("values")]
        public IReadOnlyList<Value> Values { get; set; }

        [JsonProperty("additionalQuery")]
        public IList<AdditionalQuery> AdditionalQuery { get; set; }

        public class Value
        {
            public Value(string displayLabel, string filterQueryPart)
            {
                DisplayLabel = displayLabel;
                FilterQueryPart = filterQueryPart;
            }

            public Value()
            {
            }

            [JsonProperty("displayLabel")]
            public string DisplayLabel { get; set; }

            [JsonProperty("filterQueryPart")]
            public string FilterQueryPart { get; set; }
        }
    }
}
