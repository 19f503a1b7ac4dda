// Stand-in for the Unity engine's Resources folder and JsonUtility: data files under <output>/Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using UnityEngine;

namespace EngineHost
{
	/// <summary>Loaded prefabs live under one inactive holder, outside every scene.</summary>
	public static class Assets
	{
		static GameObject holder;
		static readonly Dictionary<string, UnityEngine.Object> cache = new Dictionary<string, UnityEngine.Object>();

		/// <summary>The folder Resources.Load reads (src/Resources, copied next to the program).</summary>
		public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

		/// <summary>An inactive parent for prefab templates: objects under it never run.</summary>
		public static Transform Holder
		{
			get
			{
				if (!holder)
				{
					holder = new GameObject("__assets");
					holder.selfActive = false;
					holder.dontDestroy = true;
				}
				return holder.tr;
			}
		}

		public static bool IsAsset(GameObject go) => holder != null && go.tr.root == holder.tr;
		internal static void Clear() { holder = null; cache.Clear(); }

		internal static Type FindType(string name) =>
			AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name, false)).FirstOrDefault(t => t != null)
			?? AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch { return new Type[0]; } })
				.FirstOrDefault(t => t.Name == name && typeof(UnityEngine.Object).IsAssignableFrom(t));

		internal static UnityEngine.Object Load(string path, Type type)
		{
			if (cache.TryGetValue(path, out UnityEngine.Object o) && o) return Pick(o, type);
			string file = Path.Combine(Root, path);
			string name = Path.GetFileName(path);
			if (File.Exists(file + ".prefab.json")) o = LoadPrefab(JObject.Parse(File.ReadAllText(file + ".prefab.json")), Holder);
			else if (File.Exists(file + ".asset.json"))
			{
				string json = File.ReadAllText(file + ".asset.json");
				string script = (string)JObject.Parse(json)["m_Script"];
				Type t = script != null ? FindType(script) : type;
				var so = ScriptableObject.CreateInstance(t);
				JsonUtility.FromJsonOverwrite(json, so);
				o = so;
			}
			else
			{
				// Only these four extensions become a TextAsset here; Unity also reads other text
				// files, such as .xml, .html and .yaml, as TextAssets.
				string text = new[] { ".txt", ".csv", ".json", ".bytes" }.Select(x => file + x).FirstOrDefault(File.Exists);
				if (text != null) o = new TextAsset(File.ReadAllText(text), File.ReadAllBytes(text));
				else return null;
			}
			o.name = name;
			cache[path] = o;
			return Pick(o, type);
		}

		static UnityEngine.Object Pick(UnityEngine.Object o, Type type)
		{
			if (type == null || type.IsInstanceOfType(o)) return o;
			if (o is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
			return null;
		}

		/// <summary>Builds a GameObject from the prefab format:
		/// {"name","active","tag","layer","components":[{"type":"T", field: value...}],"children":[...]}.</summary>
		public static GameObject LoadPrefab(JObject j, Transform parent)
		{
			GameObject go = Build(j, parent);
			Wiring.Wire(go.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToList());
			return go;
		}

		static GameObject Build(JObject j, Transform parent)
		{
			var go = new GameObject((string)j["name"] ?? "Prefab");
			if (parent != null) go.tr.SetParent(parent, false);
			go.selfActive = (bool?)j["active"] ?? true;
			if (j["tag"] != null) go.tag = (string)j["tag"];
			if (j["layer"] != null) go.layer = (int)j["layer"];
			foreach (JObject cj in (j["components"] as JArray ?? new JArray()).Cast<JObject>())
			{
				Type t = FindType((string)cj["type"]) ?? throw new ArgumentException("unknown component type " + cj["type"]);
				Component c = go.GetComponent(t) ?? go.AddComponent(t);
				var copy = (JObject)cj.DeepClone();
				copy.Remove("type");
				JsonUtility.FromJsonOverwrite(copy.ToString(), c);
			}
			foreach (JObject ch in (j["children"] as JArray ?? new JArray()).Cast<JObject>()) Build(ch, go.tr);
			return go;
		}
	}

	/// <summary>An engine asset named in data (a sprite, a clip ...) becomes a blank of that name;
	/// scene objects are never read from data (the wiring fills them).</summary>
	internal sealed class BlankAsset : JsonConverter
	{
		internal static readonly BlankAsset Instance = new BlankAsset();
		public override bool CanConvert(Type t) => typeof(UnityEngine.Object).IsAssignableFrom(t);
		public override object ReadJson(JsonReader reader, Type t, object existing, JsonSerializer s)
		{
			// A string yields a new blank object with that name, whereas Unity's JsonUtility reads
			// an instanceID and resolves an existing object.
			JToken tok = JToken.Load(reader);
			if (tok.Type != JTokenType.String || typeof(Component).IsAssignableFrom(t) || t == typeof(GameObject) || t.IsAbstract) return existing;
			var o = typeof(ScriptableObject).IsAssignableFrom(t) ? ScriptableObject.CreateInstance(t) : (UnityEngine.Object)Activator.CreateInstance(t, true);
			o.name = (string)tok;
			return o;
		}
		/// <summary>
		/// An engine object is written as its name, or null, unlike Unity's JsonUtility, which
		/// writes an instanceID reference.
		/// </summary>
		public override void WriteJson(JsonWriter w, object v, JsonSerializer s)
		{
			if (v is UnityEngine.Object o && o) w.WriteValue(o.name); else w.WriteNull();
		}
	}

	/// <summary>JsonUtility's rules: public fields and [SerializeField] fields, no properties, no engine objects.</summary>
	internal sealed class UnityContract : DefaultContractResolver
	{
		internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
		{
			ContractResolver = new UnityContract(),
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			MissingMemberHandling = MissingMemberHandling.Ignore,
			ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
		};

		/// <summary>
		/// Dictionary fields and fields of classes without [Serializable] pass this filter and are
		/// serialized here, while Unity's JsonUtility skips both.
		/// </summary>
		protected override List<MemberInfo> GetSerializableMembers(Type objectType)
		{
			var list = new List<MemberInfo>();
			for (Type t = objectType; t != null && t != typeof(object) && t.Assembly != typeof(UnityEngine.Object).Assembly; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
						&& !typeof(Delegate).IsAssignableFrom(f.FieldType))
						list.Add(f);
			if (objectType.Assembly == typeof(UnityEngine.Object).Assembly && objectType.IsValueType)
				list.AddRange(objectType.GetFields(BindingFlags.Instance | BindingFlags.Public));
			return list;
		}

		protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
		{
			JsonProperty p = base.CreateProperty(member, memberSerialization);
			p.Readable = true; p.Writable = true;
			Type t = p.PropertyType;
			Type item = t.IsArray ? t.GetElementType() : t.IsGenericType ? t.GetGenericArguments()[0] : null;
			if (typeof(UnityEngine.Object).IsAssignableFrom(t)) p.Converter = BlankAsset.Instance;
			else if (item != null && typeof(UnityEngine.Object).IsAssignableFrom(item)) p.ItemConverter = BlankAsset.Instance;
			return p;
		}

		protected override JsonObjectContract CreateObjectContract(Type objectType)
		{
			JsonObjectContract c = base.CreateObjectContract(objectType);
			if (c.DefaultCreator == null && !objectType.IsAbstract)
				c.DefaultCreator = objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? () => Activator.CreateInstance(objectType, true)
					: (Func<object>)(() => System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(objectType));
			return c;
		}
	}
}
