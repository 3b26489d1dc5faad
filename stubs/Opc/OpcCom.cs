// Stand-in for the OPC Foundation .NET API, namespaces OpcCom, OpcCom.Da.Wrapper, OpcXml, Opc.Ae,
// Opc.Hda, Opc.Dx and Opc.Cpx. There is no COM here: OpcCom.Factory does what COM activation
// would do, it creates in this process the class that carries the URL's [ProgId] (a subclass of
// OpcCom.Da.Wrapper.Server, found in the loaded assemblies or in the program's folder) and hands
// back the Opc.Da.IServer it holds. Servers on other hosts, and XML-DA, AE, HDA and DX servers,
// refuse the connection.
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;

namespace OpcCom
{
	/// <summary>Creates local OPC servers by ProgID.</summary>
	public class Factory : Opc.IFactory
	{
		private static readonly Hashtable s_types = new Hashtable(StringComparer.OrdinalIgnoreCase);

		public Opc.IServer CreateInstance(Opc.URL url, Opc.ConnectData connectData)
		{
			if (url == null) throw new ArgumentNullException("url");
			if (!IsLocal(url.HostName)) throw new Opc.ConnectFailedException(url.HostName);
			if (url.Scheme != Opc.UrlScheme.OPCDA) throw new Opc.ConnectFailedException(url.ToString());
			string path = url.Path ?? "";
			int index = path.IndexOf('/');
			string progID = index >= 0 ? path.Substring(0, index) : path;
			Type type = FindType(progID);
			if (type == null) throw new Opc.ConnectFailedException(progID);
			OpcCom.Da.Wrapper.Server wrapper;
			try { wrapper = Activator.CreateInstance(type) as OpcCom.Da.Wrapper.Server; }
			catch (TargetInvocationException e) { throw new Opc.ResultIDException(Opc.ResultID.E_FAIL, e.InnerException.Message, e.InnerException); }
			if (wrapper == null || wrapper.IServer == null) throw new Opc.ConnectFailedException(progID);
			return wrapper.IServer;
		}

		public void Dispose() { }

		private static bool IsLocal(string host)
		{
			if (host == null || host.Length == 0 || host == "." || host == "127.0.0.1" || host == "::1") return true;
			if (String.Compare(host, "localhost", true) == 0 || String.Compare(host, Environment.MachineName, true) == 0) return true;
			try { return String.Compare(host, Dns.GetHostName(), true) == 0; } catch { return false; }
		}

		/// <summary>The class carrying the ProgID: first in the loaded assemblies, then in the program's folder.</summary>
		private static Type FindType(string progID)
		{
			lock (s_types)
			{
				if (s_types.Contains(progID)) return (Type)s_types[progID];
				Hashtable loaded = new Hashtable(StringComparer.OrdinalIgnoreCase);
				Type type = null;
				foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
				{
					loaded[assembly.GetName().Name] = assembly;
					if (type == null) type = FindType(assembly, progID);
				}
				string folder = AppDomain.CurrentDomain.BaseDirectory;
				ArrayList files = new ArrayList(Directory.GetFiles(folder, "*.dll"));
				files.AddRange(Directory.GetFiles(folder, "*.exe"));
				foreach (string file in files)
				{
					if (type != null) break;
					try
					{
						if (loaded.Contains(AssemblyName.GetAssemblyName(file).Name)) continue;
						type = FindType(Assembly.LoadFrom(file), progID);
					}
					catch (Exception) { }
				}
				s_types[progID] = type;
				return type;
			}
		}

		private static Type FindType(Assembly assembly, string progID)
		{
			if (assembly.GlobalAssemblyCache || assembly.IsDynamic) return null;
			Type[] types;
			try { types = assembly.GetTypes(); }
			catch (ReflectionTypeLoadException e) { types = e.Types; }
			foreach (Type type in types)
			{
				if (type == null || !type.IsSubclassOf(typeof(OpcCom.Da.Wrapper.Server))) continue;
				object[] attributes = type.GetCustomAttributes(typeof(ProgIdAttribute), false);
				if (attributes.Length > 0 && String.Compare(((ProgIdAttribute)attributes[0]).Value, progID, true) == 0) return type;
			}
			return null;
		}
	}
}

namespace OpcCom.Da.Wrapper
{
	/// <summary>Base of an OPC DA server's entry class: the subclass carries [ProgId] and sets IServer.</summary>
	public class Server : IDisposable
	{
		private Opc.Da.IServer m_server;

		public Opc.Da.IServer IServer { get { return m_server; } set { m_server = value; } }

		public virtual void Dispose()
		{
			if (m_server != null) { m_server.Dispose(); m_server = null; }
		}
	}
}

namespace OpcXml
{
	/// <summary>XML-DA (http) servers: none can be reached here, so each connection is refused.</summary>
	public class Factory : Opc.IFactory
	{
		public Opc.IServer CreateInstance(Opc.URL url, Opc.ConnectData connectData)
		{
			throw new Opc.ConnectFailedException(url == null ? "" : url.ToString());
		}

		public void Dispose() { }
	}
}

namespace Opc.Ae
{
	/// <summary>Alarms-and-events server: connecting is refused by the factory.</summary>
	[Serializable]
	public class Server : Opc.Server
	{
		public Server(IFactory factory, URL url) : base(factory, url) { }
	}
}

namespace Opc.Hda
{
	/// <summary>Historical-data server: connecting is refused by the factory.</summary>
	[Serializable]
	public class Server : Opc.Server
	{
		public Server(IFactory factory, URL url) : base(factory, url) { }
	}
}

namespace Opc.Dx
{
	/// <summary>Data-exchange server: connecting is refused by the factory.</summary>
	[Serializable]
	public class Server : Opc.Da.Server
	{
		public Server(IFactory factory, URL url) : base(factory, url) { }
	}

	/// <summary>A data-exchange connection (saved with a client's configuration).</summary>
	[Serializable]
	public class DXConnection
	{
	}
}

namespace Opc.Cpx
{
	/// <summary>Cache of complex-type descriptions; holds the server they are read from.</summary>
	public class ComplexTypeCache
	{
		private static Opc.Da.Server s_server;
		public static Opc.Da.Server Server { get { return s_server; } set { s_server = value; } }
	}
}
