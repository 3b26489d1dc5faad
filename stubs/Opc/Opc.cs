// Stand-in for the OPC Foundation .NET API, namespace Opc: result codes, item identifiers,
// value conversion, server URLs and the common server base class. There is no COM here: a
// factory creates the server in this process (see OpcCom.cs).
using System;
using System.Collections;
using System.Globalization;
using System.Net;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace Opc
{
	/// <summary>A result code: a symbolic name and its numeric code.</summary>
	[Serializable]
	public struct ResultID
	{
		private XmlQualifiedName m_name;
		private int m_code;

		public ResultID(string name, int code) { m_name = new XmlQualifiedName(name); m_code = code; }
		public ResultID(string name) : this(name, -1) { }
		public ResultID(ResultID id, int code) { m_name = id.m_name; m_code = code; }

		public XmlQualifiedName Name { get { return m_name; } }
		public int Code { get { return m_code; } }
		public bool Succeeded() { return m_code != -1 ? m_code >= 0 : (m_name == null || !m_name.Name.StartsWith("E_")); }
		public bool Failed() { return !Succeeded(); }

		public static bool operator ==(ResultID a, ResultID b) { return a.Equals(b); }
		public static bool operator !=(ResultID a, ResultID b) { return !a.Equals(b); }
		public override bool Equals(object target)
		{
			if (!(target is ResultID)) return false;
			ResultID other = (ResultID)target;
			if (m_code != -1 && other.m_code != -1) return m_code == other.m_code;
			return m_name == other.m_name;
		}
		public override int GetHashCode() { return m_code != -1 ? m_code : (m_name == null ? 0 : m_name.GetHashCode()); }
		public override string ToString() { return m_name != null ? m_name.Name : String.Format("0x{0:X8}", m_code); }

		public static readonly ResultID S_OK = new ResultID("S_OK", 0x00000000);
		public static readonly ResultID S_FALSE = new ResultID("S_FALSE", 0x00000001);
		public static readonly ResultID E_FAIL = new ResultID("E_FAIL", unchecked((int)0x80004005));
		public static readonly ResultID E_INVALIDARG = new ResultID("E_INVALIDARG", unchecked((int)0x80070057));
		public static readonly ResultID E_TIMEDOUT = new ResultID("E_TIMEDOUT", unchecked((int)0x80070102));
		public static readonly ResultID E_OUTOFMEMORY = new ResultID("E_OUTOFMEMORY", unchecked((int)0x8007000E));
		public static readonly ResultID E_NOTSUPPORTED = new ResultID("E_NOTSUPPORTED", unchecked((int)0x80040100));
		public static readonly ResultID E_NETWORK_ERROR = new ResultID("E_NETWORK_ERROR", unchecked((int)0x800704CF));
		public static readonly ResultID E_ACCESS_DENIED = new ResultID("E_ACCESS_DENIED", unchecked((int)0x80070005));

		/// <summary>The data-access result codes.</summary>
		public class Da
		{
			public static readonly ResultID E_INVALIDHANDLE = new ResultID("E_INVALIDHANDLE", unchecked((int)0xC0040001));
			public static readonly ResultID E_BADTYPE = new ResultID("E_BADTYPE", unchecked((int)0xC0040004));
			public static readonly ResultID E_READONLY = new ResultID("E_READONLY", unchecked((int)0xC0040006));
			public static readonly ResultID E_WRITEONLY = new ResultID("E_WRITEONLY", unchecked((int)0xC0040106));
			public static readonly ResultID E_UNKNOWN_ITEM_NAME = new ResultID("E_UNKNOWN_ITEM_NAME", unchecked((int)0xC0040007));
			public static readonly ResultID E_INVALID_ITEM_NAME = new ResultID("E_INVALID_ITEM_NAME", unchecked((int)0xC0040008));
			public static readonly ResultID E_INVALID_FILTER = new ResultID("E_INVALID_FILTER", unchecked((int)0xC0040009));
			public static readonly ResultID E_UNKNOWN_ITEM_PATH = new ResultID("E_UNKNOWN_ITEM_PATH", unchecked((int)0xC004000A));
			public static readonly ResultID E_RANGE = new ResultID("E_RANGE", unchecked((int)0xC004000B));
			public static readonly ResultID E_INVALID_PID = new ResultID("E_INVALID_PID", unchecked((int)0xC0040203));
		}
	}

	/// <summary>Thrown when an operation fails with a result code.</summary>
	[Serializable]
	public class ResultIDException : ApplicationException
	{
		private ResultID m_result = ResultID.E_FAIL;
		public ResultIDException(ResultID result) : base(result.ToString()) { m_result = result; }
		public ResultIDException(ResultID result, string message) : base(message) { m_result = result; }
		public ResultIDException(ResultID result, string message, Exception e) : base(message, e) { m_result = result; }
		protected ResultIDException(SerializationInfo info, StreamingContext context) : base(info, context) { }
		public ResultID Result { get { return m_result; } }
	}

	/// <summary>Thrown when a server refuses or cannot take a connection.</summary>
	[Serializable]
	public class ConnectFailedException : ResultIDException
	{
		public ConnectFailedException(string message) : base(ResultID.E_ACCESS_DENIED, "Could not connect to server: " + message) { }
		protected ConnectFailedException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}

	/// <summary>Thrown when an operation needs a connected server.</summary>
	[Serializable]
	public class NotConnectedException : ApplicationException
	{
		public NotConnectedException() : base("The remote server is not currently connected.") { }
		protected NotConnectedException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}

	/// <summary>Names an item in a server's address space.</summary>
	[Serializable]
	public class ItemIdentifier : ICloneable
	{
		private string m_itemName;
		private string m_itemPath;
		private object m_clientHandle;
		private object m_serverHandle;

		public ItemIdentifier() { }
		public ItemIdentifier(string itemName) { m_itemName = itemName; }
		public ItemIdentifier(string itemPath, string itemName) { m_itemPath = itemPath; m_itemName = itemName; }
		public ItemIdentifier(ItemIdentifier itemID)
		{
			if (itemID == null) return;
			m_itemName = itemID.m_itemName;
			m_itemPath = itemID.m_itemPath;
			m_clientHandle = itemID.m_clientHandle;
			m_serverHandle = itemID.m_serverHandle;
		}

		public string ItemName { get { return m_itemName; } set { m_itemName = value; } }
		public string ItemPath { get { return m_itemPath; } set { m_itemPath = value; } }
		public object ClientHandle { get { return m_clientHandle; } set { m_clientHandle = value; } }
		public object ServerHandle { get { return m_serverHandle; } set { m_serverHandle = value; } }
		public string Key { get { return (m_itemName ?? "") + "\r\n" + (m_itemPath ?? ""); } }

		public override string ToString() { return m_itemName ?? ""; }
		public virtual object Clone()
		{
			ItemIdentifier clone = (ItemIdentifier)MemberwiseClone();
			clone.m_clientHandle = Convert.Clone(m_clientHandle);
			clone.m_serverHandle = Convert.Clone(m_serverHandle);
			return clone;
		}
	}

	/// <summary>A result of an operation on one item.</summary>
	public interface IResult
	{
		ResultID ResultID { get; set; }
		string DiagnosticInfo { get; set; }
	}

	[Serializable]
	public class IdentifiedResult : ItemIdentifier, IResult
	{
		private ResultID m_resultID = ResultID.S_OK;
		private string m_diagnosticInfo;

		public IdentifiedResult() { }
		public IdentifiedResult(ItemIdentifier item) : base(item) { }
		public IdentifiedResult(IdentifiedResult item) : base(item) { if (item != null) { m_resultID = item.m_resultID; m_diagnosticInfo = item.m_diagnosticInfo; } }
		public IdentifiedResult(string itemName, ResultID resultID) : base(itemName) { m_resultID = resultID; }
		public IdentifiedResult(string itemName, ResultID resultID, string diagnosticInfo) : base(itemName) { m_resultID = resultID; m_diagnosticInfo = diagnosticInfo; }
		public IdentifiedResult(ItemIdentifier item, ResultID resultID) : base(item) { m_resultID = resultID; }
		public IdentifiedResult(ItemIdentifier item, ResultID resultID, string diagnosticInfo) : base(item) { m_resultID = resultID; m_diagnosticInfo = diagnosticInfo; }

		public ResultID ResultID { get { return m_resultID; } set { m_resultID = value; } }
		public string DiagnosticInfo { get { return m_diagnosticInfo; } set { m_diagnosticInfo = value; } }
	}

	/// <summary>Value conversion, copying, comparison and wildcard matching.</summary>
	public class Convert
	{
		public static bool IsValid(Array array) { return array != null && array.Length > 0; }
		public static bool IsEmpty(Array array) { return array == null || array.Length == 0; }

		/// <summary>Deep copy of values and arrays; other ICloneable objects are cloned.</summary>
		public static object Clone(object source)
		{
			if (source == null || source is string || source.GetType().IsValueType) return source;
			Array array = source as Array;
			if (array != null)
			{
				Array copy = (Array)array.Clone();
				for (int ii = 0; ii < copy.Length; ii++) copy.SetValue(Clone(copy.GetValue(ii)), ii);
				return copy;
			}
			ICloneable cloneable = source as ICloneable;
			return cloneable != null ? cloneable.Clone() : source;
		}

		/// <summary>Deep comparison of values and arrays.</summary>
		public static bool Compare(object a, object b)
		{
			if (a == null || b == null) return a == null && b == null;
			if (a.GetType() != b.GetType()) return false;
			Array aa = a as Array;
			if (aa == null) return a.Equals(b);
			Array ba = (Array)b;
			if (aa.Length != ba.Length) return false;
			for (int ii = 0; ii < aa.Length; ii++) if (!Compare(aa.GetValue(ii), ba.GetValue(ii))) return false;
			return true;
		}

		/// <summary>Converts a value (scalar or array) to the given type; arrays convert element by element.</summary>
		public static object ChangeType(object source, Type newType)
		{
			if (source == null) return (newType != null && newType.IsValueType) ? Activator.CreateInstance(newType) : null;
			if (newType == null || newType == typeof(object) || newType == source.GetType()) return Clone(source);
			Type type = source.GetType();
			if (newType.IsArray)
			{
				Type elementType = newType.GetElementType();
				Array sourceArray = source as Array;
				if (sourceArray == null)
				{
					string text = source as string;
					if (text != null && text.StartsWith("{") && text.EndsWith("}"))
					{
						string inner = text.Substring(1, text.Length - 2).Trim();
						string[] parts = inner.Length == 0 ? new string[0] : inner.Split('|');
						sourceArray = parts;
						for (int ii = 0; ii < parts.Length; ii++) parts[ii] = parts[ii].Trim();
					}
					else sourceArray = new object[] { source };
				}
				Array target = Array.CreateInstance(elementType, sourceArray.Length);
				for (int ii = 0; ii < sourceArray.Length; ii++) target.SetValue(ChangeType(sourceArray.GetValue(ii), elementType), ii);
				return target;
			}
			if (type.IsArray)
			{
				if (newType == typeof(string)) return ToString(source);
				throw new InvalidCastException(String.Format("Cannot convert {0} to {1}.", type.Name, newType.Name));
			}
			if (newType == typeof(string)) return ToString(source);
			if (newType.IsEnum)
			{
				if (source is string) return Enum.Parse(newType, (string)source, true);
				return Enum.ToObject(newType, ChangeType(source, Enum.GetUnderlyingType(newType)));
			}
			if (newType == typeof(bool) && source is string)
			{
				string text = ((string)source).Trim();
				bool flag;
				if (Boolean.TryParse(text, out flag)) return flag;
				return System.Convert.ToDouble(text) != 0;
			}
			if (newType == typeof(Type)) return source is string ? Type.GetType((string)source, true) : source;
			if (source is Enum) source = System.Convert.ChangeType(source, Enum.GetUnderlyingType(type));
			if (newType == typeof(DateTime) && source is string) return DateTime.Parse((string)source);
			return System.Convert.ChangeType(source, newType);
		}

		/// <summary>Text of a value; arrays as "{a | b | c}".</summary>
		public static string ToString(object source)
		{
			if (source == null) return "";
			Type type = source as Type;
			if (type != null) return type.FullName;
			if (source is DateTime) return ((DateTime)source).ToString();
			Array array = source as Array;
			if (array != null)
			{
				StringBuilder text = new StringBuilder("{");
				for (int ii = 0; ii < array.Length; ii++)
				{
					if (ii > 0) text.Append(" | ");
					text.Append(ToString(array.GetValue(ii)));
				}
				return text.Append("}").ToString();
			}
			return source.ToString();
		}

		/// <summary>Wildcard match: * any text, ? one character, # one digit, [abc] [a-z] [!abc] one of a set.</summary>
		public static bool Match(string target, string pattern, bool caseSensitive)
		{
			if (pattern == null || pattern.Length == 0) return true;
			if (target == null) return false;
			StringBuilder regex = new StringBuilder("^");
			for (int ii = 0; ii < pattern.Length; ii++)
			{
				char c = pattern[ii];
				if (c == '*') regex.Append(".*");
				else if (c == '?') regex.Append('.');
				else if (c == '#') regex.Append("[0-9]");
				else if (c == '[' && pattern.IndexOf(']', ii + 1) > ii + 1)
				{
					int end = pattern.IndexOf(']', ii + 1);
					string set = pattern.Substring(ii + 1, end - ii - 1);
					bool not = set.StartsWith("!");
					if (not) set = set.Substring(1);
					regex.Append(not ? "[^" : "[").Append(set.Replace("\\", "\\\\").Replace("^", "\\^")).Append(']');
					ii = end;
				}
				else regex.Append(Regex.Escape(c.ToString()));
			}
			regex.Append('$');
			return Regex.IsMatch(target, regex.ToString(), (caseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase) | RegexOptions.Singleline);
		}
	}

	/// <summary>The URL schemes a server may be reached by.</summary>
	public class UrlScheme
	{
		public const string HTTP = "http";
		public const string OPCDA = "opcda";
		public const string OPCAE = "opcae";
		public const string OPCHDA = "opchda";
		public const string OPCDX = "opcdx";
	}

	/// <summary>A server URL: scheme://host[:port]/path.</summary>
	[Serializable]
	public class URL : ICloneable
	{
		private string m_scheme = UrlScheme.HTTP;
		private string m_hostName = "localhost";
		private int m_port;
		private string m_path;

		public URL() { }
		public URL(string url)
		{
			string text = url ?? "";
			int index = text.IndexOf("://");
			if (index >= 0) { m_scheme = text.Substring(0, index).ToLowerInvariant(); text = text.Substring(index + 3); }
			index = text.IndexOfAny(new char[] { '/', '\\' });
			string host = index >= 0 ? text.Substring(0, index) : text;
			m_path = index >= 0 ? text.Substring(index + 1) : "";
			int colon = host.IndexOf(':');
			if (colon >= 0) { Int32.TryParse(host.Substring(colon + 1), out m_port); host = host.Substring(0, colon); }
			m_hostName = host.Length > 0 ? host : "localhost";
		}

		public string Scheme { get { return m_scheme; } set { m_scheme = value; } }
		public string HostName { get { return m_hostName; } set { m_hostName = value; } }
		public int Port { get { return m_port; } set { m_port = value; } }
		public string Path { get { return m_path; } set { m_path = value; } }

		public override string ToString()
		{
			string host = m_port != 0 ? m_hostName + ":" + m_port : m_hostName;
			return m_scheme + "://" + host + "/" + m_path;
		}
		public override bool Equals(object target)
		{
			URL other = target as URL;
			if (other == null) other = target is string ? new URL((string)target) : null;
			return other != null && String.Compare(ToString(), other.ToString(), true) == 0;
		}
		public override int GetHashCode() { return ToString().ToLowerInvariant().GetHashCode(); }
		public static bool operator ==(URL a, URL b) { return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b); }
		public static bool operator !=(URL a, URL b) { return !(a == b); }
		public virtual object Clone() { return MemberwiseClone(); }
	}

	/// <summary>Credentials and proxy used to connect.</summary>
	[Serializable]
	public class ConnectData
	{
		private NetworkCredential m_credentials;
		[NonSerialized] private WebProxy m_proxy;

		public ConnectData(NetworkCredential credentials) { m_credentials = credentials; }
		public ConnectData(NetworkCredential credentials, WebProxy proxy) { m_credentials = credentials; m_proxy = proxy; }
		public NetworkCredential Credentials { get { return m_credentials; } set { m_credentials = value; } }
		public WebProxy Proxy { get { return m_proxy; } set { m_proxy = value; } }
	}

	/// <summary>An OPC specification a server may implement.</summary>
	[Serializable]
	public struct Specification
	{
		private string m_id;
		private string m_description;
		public Specification(string id, string description) { m_id = id; m_description = description; }
		public string ID { get { return m_id; } }
		public string Description { get { return m_description; } }
		public override string ToString() { return m_description; }

		public static readonly Specification COM_AE_10 = new Specification("58E13251-AC87-11d1-84D5-00608CB8A7E9", "Alarms and Event 1.XX");
		public static readonly Specification COM_DA_10 = new Specification("63D5F430-CFE4-11d1-B2C8-0060083BA1FB", "Data Access 1.0a");
		public static readonly Specification COM_DA_20 = new Specification("63D5F432-CFE4-11d1-B2C8-0060083BA1FB", "Data Access 2.XX");
		public static readonly Specification COM_DA_30 = new Specification("CC603642-66D7-48f1-B69A-B625E73652D7", "Data Access 3.00");
		public static readonly Specification COM_DX_10 = new Specification("A0C85BB8-4161-4fd6-8655-BB584601C9E0", "Data eXchange 1.00");
		public static readonly Specification COM_HDA_10 = new Specification("7DE5B060-E089-11d2-A5E6-000086339399", "Historical Data Access 1.XX");
		public static readonly Specification XML_DA_10 = new Specification("3B540B51-0378-4551-ADCC-EA9B104302BF", "XML Data Access 1.00");
	}

	/// <summary>A pending asynchronous request.</summary>
	public interface IRequest
	{
		object Handle { get; }
	}

	public delegate void ServerShutdownEventHandler(string reason);

	/// <summary>The calls every server answers.</summary>
	public interface IServer : IDisposable
	{
		string GetLocale();
		string SetLocale(string locale);
		string[] GetSupportedLocales();
		string GetErrorText(string locale, ResultID resultID);
	}

	/// <summary>Creates the server object a URL names.</summary>
	public interface IFactory : IDisposable
	{
		IServer CreateInstance(URL url, ConnectData connectData);
	}

	/// <summary>Client side of a server: holds the URL and, while connected, the server object.</summary>
	[Serializable]
	public class Server : IServer, ICloneable
	{
		[NonSerialized] protected IServer m_server;
		[NonSerialized] private IFactory m_factory;
		private URL m_url;
		private string m_name;
		private string m_locale;
		private string[] m_supportedLocales;

		public event ServerShutdownEventHandler ServerShutdown
		{
			add { lock (this) { m_shutdown += value; } }
			remove { lock (this) { m_shutdown -= value; } }
		}
		[NonSerialized] private ServerShutdownEventHandler m_shutdown;

		public Server(IFactory factory, URL url)
		{
			m_factory = factory;
			if (url != null) SetUrl(url);
		}

		public virtual string Name { get { return m_name; } set { m_name = value; } }
		public virtual URL Url { get { return m_url == null ? null : (URL)m_url.Clone(); } set { SetUrl(value); } }
		public virtual string Locale { get { return m_locale; } }
		public virtual string[] SupportedLocales { get { return m_supportedLocales == null ? null : (string[])m_supportedLocales.Clone(); } }
		public virtual bool IsConnected { get { return m_server != null; } }

		protected void SetUrl(URL url)
		{
			if (url == null) throw new ArgumentNullException("url");
			if (m_server != null) throw new InvalidOperationException("Cannot change the URL of a connected server.");
			m_url = (URL)url.Clone();
			string path = m_url.Path ?? "";
			int index = path.IndexOf('/');
			m_name = (index >= 0 ? path.Substring(0, index) : path);
			if (m_name.Length == 0) m_name = m_url.HostName;
		}

		public virtual void Connect() { Connect(m_url, null); }
		public virtual void Connect(ConnectData connectData) { Connect(m_url, connectData); }
		public virtual void Connect(URL url, ConnectData connectData)
		{
			if (url == null) throw new ArgumentNullException("url");
			if (m_server != null) throw new InvalidOperationException("The server is already connected.");
			SetUrl(url);
			if (m_factory == null) m_factory = SchemeFactory.ForScheme(m_url.Scheme);
			m_server = m_factory.CreateInstance(m_url, connectData);
			if (m_locale != null) { try { m_locale = m_server.SetLocale(m_locale); } catch { } }
			else { try { m_locale = m_server.GetLocale(); } catch { } }
			try { m_supportedLocales = m_server.GetSupportedLocales(); } catch { }
		}

		public virtual void Disconnect()
		{
			if (m_server == null) throw new NotConnectedException();
			IServer server = m_server;
			m_server = null;
			server.Dispose();
		}

		/// <summary>Raises ServerShutdown, as a server does when it goes down.</summary>
		protected void OnServerShutdown(string reason)
		{
			ServerShutdownEventHandler handler = m_shutdown;
			if (handler != null) handler(reason);
		}

		public virtual void Dispose()
		{
			if (m_server != null) { try { Disconnect(); } catch { } }
			if (m_factory != null) { m_factory.Dispose(); m_factory = null; }
		}

		public virtual object Clone()
		{
			Server clone = (Server)MemberwiseClone();
			clone.m_server = null;
			clone.m_shutdown = null;
			clone.m_url = m_url == null ? null : (URL)m_url.Clone();
			return clone;
		}

		public virtual string GetLocale() { if (m_server == null) throw new NotConnectedException(); return m_locale = m_server.GetLocale(); }
		public virtual string SetLocale(string locale) { if (m_server == null) throw new NotConnectedException(); return m_locale = m_server.SetLocale(locale); }
		public virtual string[] GetSupportedLocales() { if (m_server == null) throw new NotConnectedException(); return m_server.GetSupportedLocales(); }
		public virtual string GetErrorText(string locale, ResultID resultID) { if (m_server == null) throw new NotConnectedException(); return m_server.GetErrorText(locale ?? m_locale, resultID); }

		/// <summary>The supported locale closest to the requested one (same culture, then same language, then the first).</summary>
		public static string FindBestLocale(string requestedLocale, string[] supportedLocales)
		{
			if (supportedLocales == null || supportedLocales.Length == 0) return "";
			foreach (string locale in supportedLocales)
				if (String.Compare(locale, requestedLocale, true) == 0) return locale;
			string language = LanguageOf(requestedLocale);
			foreach (string locale in supportedLocales)
				if (String.Compare(LanguageOf(locale), language, true) == 0) return locale;
			return supportedLocales[0];
		}

		private static string LanguageOf(string locale)
		{
			if (locale == null) return "";
			int index = locale.IndexOf('-');
			return index >= 0 ? locale.Substring(0, index) : locale;
		}
	}

	/// <summary>The factory for a URL scheme, used when a server was created without one (e.g. deserialized).</summary>
	internal static class SchemeFactory
	{
		internal static IFactory ForScheme(string scheme)
		{
			if (scheme == UrlScheme.HTTP) return new OpcXml.Factory();
			return new OpcCom.Factory();
		}
	}
}
