// Stand-in for SimpleJSON: a read-only JSON node with string/int indexers, parsed by Newtonsoft.Json.
using System;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            return JSONNode.Parse(aJSON);
        }
    }

    // A missing key or index gives a node standing for nothing: its text is "null" and its string
    // value is null. A plain value's text is the raw value without quotes, so an empty string cell
    // has an empty text; objects and arrays print as compact JSON.
    public class JSONNode
    {
        private readonly JToken m_Token;

        private JSONNode(JToken token)
        {
            m_Token = token;
        }

        public static JSONNode Parse(string aJSON)
        {
            using (JsonTextReader reader = new JsonTextReader(new StringReader(aJSON)))
            {
                reader.DateParseHandling = DateParseHandling.None;
                return new JSONNode(JToken.ReadFrom(reader));
            }
        }

        public JSONNode this[string aKey]
        {
            get
            {
                JObject obj = m_Token as JObject;
                return new JSONNode(obj != null ? obj[aKey] : null);
            }
        }

        public JSONNode this[int aIndex]
        {
            get
            {
                JArray array = m_Token as JArray;
                bool inside = array != null && aIndex >= 0 && aIndex < array.Count;
                return new JSONNode(inside ? array[aIndex] : null);
            }
        }

        public int Count
        {
            get
            {
                JContainer container = m_Token as JContainer;
                return container != null ? container.Count : 0;
            }
        }

        private string RawValue()
        {
            if (m_Token == null || m_Token.Type == JTokenType.Null || m_Token.Type == JTokenType.Undefined)
            {
                return null;
            }
            JValue value = m_Token as JValue;
            if (value == null)
            {
                return m_Token.ToString(Formatting.None);
            }
            if (value.Type == JTokenType.Boolean)
            {
                return (bool)value.Value ? "true" : "false";
            }
            return Convert.ToString(value.Value, CultureInfo.InvariantCulture);
        }

        public override string ToString()
        {
            return RawValue() ?? "null";
        }

        public static implicit operator string(JSONNode d)
        {
            return d == null ? null : d.RawValue();
        }
    }
}
