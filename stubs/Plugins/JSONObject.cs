// Stand-in for the JSONObject class the game keeps in namespace Valvivel.JSON (a copy of a popular
// Unity JSON library); parsing and printing are handed on to System.Text.Json.
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Valvivel.JSON
{
	public class JSONObject
	{
		static readonly JsonSerializerOptions mPrintOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		// null stands for JSON null, and for text that is not JSON.
		JsonNode mNode;

		public JSONObject()
		{
		}

		JSONObject(JsonNode node)
		{
			mNode = node;
		}

		public JSONObject(string str, int maxDepth = -2, bool storeExcessLevels = false, bool strict = false)
		{
			if (string.IsNullOrWhiteSpace(str))
				return;
			try
			{
				mNode = JsonNode.Parse(str);
			}
			catch (JsonException)
			{
				mNode = null;
			}
		}

		// An object whose fields are the dictionary's strings.
		public JSONObject(Dictionary<string, string> dic)
		{
			JsonObject _object = new JsonObject();
			foreach (KeyValuePair<string, string> _pair in dic)
				_object[_pair.Key] = _pair.Value == null ? null : JsonValue.Create(_pair.Value);
			mNode = _object;
		}

		// Field names of an object, in order; null for anything else.
		public List<string> keys
		{
			get
			{
				JsonObject _object = mNode as JsonObject;
				if (_object == null)
					return null;
				List<string> _keys = new List<string>();
				foreach (KeyValuePair<string, JsonNode> _pair in _object)
					_keys.Add(_pair.Key);
				return _keys;
			}
		}

		// Field values of an object or items of an array, in order; null for anything else.
		public List<JSONObject> list
		{
			get
			{
				List<JSONObject> _list = new List<JSONObject>();
				if (mNode is JsonObject)
				{
					foreach (KeyValuePair<string, JsonNode> _pair in (JsonObject)mNode)
						_list.Add(new JSONObject(_pair.Value));
				}
				else if (mNode is JsonArray)
				{
					foreach (JsonNode _item in (JsonArray)mNode)
						_list.Add(new JSONObject(_item));
				}
				else
					return null;
				return _list;
			}
		}

		// Children of an object or array; -1 for a single value.
		public int Count
		{
			get
			{
				if (mNode is JsonObject)
					return ((JsonObject)mNode).Count;
				if (mNode is JsonArray)
					return ((JsonArray)mNode).Count;
				return -1;
			}
		}

		// The named field of an object, or null when there is none.
		public JSONObject GetField(string name)
		{
			JsonObject _object = mNode as JsonObject;
			JsonNode _child;
			if (_object == null || !_object.TryGetPropertyValue(name, out _child))
				return null;
			return new JSONObject(_child);
		}

		// Adds (or replaces) a field; a null JSONObject becomes an object first.
		public void AddField(string name, JSONObject obj)
		{
			if (!(mNode is JsonObject))
				mNode = new JsonObject();
			JsonNode _child = obj == null ? null : obj.mNode;
			if (_child != null && _child.Parent != null)
				_child = _child.DeepClone();
			((JsonObject)mNode)[name] = _child;
		}

		// The string, number and true/false fields of an object as text; other fields are left out.
		// Null when this is not an object.
		public Dictionary<string, string> ToDictionary()
		{
			JsonObject _object = mNode as JsonObject;
			if (_object == null)
				return null;
			Dictionary<string, string> _result = new Dictionary<string, string>();
			foreach (KeyValuePair<string, JsonNode> _pair in _object)
			{
				JsonValue _value = _pair.Value as JsonValue;
				if (_value == null)
					continue;
				switch (_value.GetValueKind())
				{
					case JsonValueKind.String:
						_result[_pair.Key] = _value.GetValue<string>();
						break;
					case JsonValueKind.Number:
						_result[_pair.Key] = _value.ToJsonString();
						break;
					case JsonValueKind.True:
						_result[_pair.Key] = "True";
						break;
					case JsonValueKind.False:
						_result[_pair.Key] = "False";
						break;
				}
			}
			return _result;
		}

		// JSON text of this node: a string comes back in quotes.
		public override string ToString()
		{
			return mNode == null ? "null" : mNode.ToJsonString(mPrintOptions);
		}
	}
}
