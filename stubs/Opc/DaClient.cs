// Stand-in for the OPC Foundation .NET API, client classes Opc.Da.Server and Opc.Da.Subscription:
// they forward every call to the Opc.Da.IServer / Opc.Da.ISubscription that the factory created
// in this process, and raise DataChanged from the server's subscription. Asynchronous reads and
// writes run on a thread-pool thread and end in the caller's callback.
using System;
using System.Collections;
using System.Threading;

namespace Opc.Da
{
	/// <summary>A data-access server as a client sees it.</summary>
	[Serializable]
	public class Server : Opc.Server, IServer
	{
		private ArrayList m_subscriptions = new ArrayList();
		private int m_filters = ResultFilter.All;

		public Server() : base(null, null) { }
		public Server(IFactory factory, URL url) : base(factory, url) { }

		/// <summary>The subscriptions made through this object (a copy).</summary>
		public Subscription[] Subscriptions { get { lock (m_subscriptions) { return (Subscription[])m_subscriptions.ToArray(typeof(Subscription)); } } }
		public int Filters { get { return m_filters; } }

		private IServer Target { get { if (m_server == null) throw new NotConnectedException(); return (IServer)m_server; } }

		/// <summary>Connects, then creates again on the server the subscriptions this object holds (e.g. from a saved configuration).</summary>
		public override void Connect(URL url, ConnectData connectData)
		{
			base.Connect(url, connectData);
			try { Target.SetResultFilters(m_filters); } catch (NotSupportedException) { }
			foreach (Subscription subscription in Subscriptions)
				if (!subscription.IsAttached) subscription.Attach(Target.CreateSubscription(subscription.State));
		}

		public override void Disconnect()
		{
			if (m_server != null)
			{
				foreach (Subscription subscription in Subscriptions)
				{
					ISubscription target = subscription.Detach();
					if (target != null) { try { Target.CancelSubscription(target); } catch { } }
				}
			}
			base.Disconnect();
		}

		public override object Clone()
		{
			Server clone = (Server)base.Clone();
			clone.m_subscriptions = new ArrayList();
			foreach (Subscription subscription in Subscriptions) clone.m_subscriptions.Add(subscription.CloneFor(clone));
			return clone;
		}

		public int GetResultFilters() { return m_filters = Target.GetResultFilters(); }
		public void SetResultFilters(int filters) { Target.SetResultFilters(filters); m_filters = filters; }
		public ServerStatus GetStatus() { return Target.GetStatus(); }
		public ItemValueResult[] Read(Item[] items) { return Target.Read(items); }
		public IdentifiedResult[] Write(ItemValue[] items) { return Target.Write(items); }

		public ISubscription CreateSubscription(SubscriptionState state)
		{
			if (state == null) throw new ArgumentNullException("state");
			Subscription subscription = new Subscription(this, Target.CreateSubscription(state));
			lock (m_subscriptions) { m_subscriptions.Add(subscription); }
			return subscription;
		}

		/// <summary>Removes the subscription from this object and, when connected, cancels it on the server.</summary>
		public void CancelSubscription(ISubscription subscription)
		{
			if (subscription == null) throw new ArgumentNullException("subscription");
			Subscription client = subscription as Subscription;
			if (client == null) { Target.CancelSubscription(subscription); return; }
			lock (m_subscriptions)
			{
				if (!m_subscriptions.Contains(client)) throw new ArgumentException("The subscription is not owned by this server.", "subscription");
				m_subscriptions.Remove(client);
			}
			ISubscription target = client.Detach();
			if (target != null && m_server != null) Target.CancelSubscription(target);
		}

		public BrowseElement[] Browse(ItemIdentifier itemID, BrowseFilters filters, out BrowsePosition position)
		{
			return Target.Browse(itemID, filters, out position);
		}

		public BrowseElement[] BrowseNext(ref BrowsePosition position) { return Target.BrowseNext(ref position); }

		public ItemPropertyCollection[] GetProperties(ItemIdentifier[] itemIDs, PropertyID[] propertyIDs, bool returnValues)
		{
			return Target.GetProperties(itemIDs, propertyIDs, returnValues);
		}
	}

	/// <summary>A pending asynchronous call of a subscription.</summary>
	public class Request : IRequest
	{
		private Subscription m_subscription;
		private object m_handle;
		internal volatile bool Cancelled;

		public Request(Subscription subscription, object handle) { m_subscription = subscription; m_handle = handle; }
		public Subscription Subscription { get { return m_subscription; } }
		public object Handle { get { return m_handle; } }
	}

	/// <summary>A subscription as a client sees it.</summary>
	[Serializable]
	public class Subscription : ISubscription, ICloneable
	{
		private Server m_server;
		[NonSerialized] private ISubscription m_subscription;
		[NonSerialized] private DataChangedEventHandler m_dataChanged;
		private SubscriptionState m_state = new SubscriptionState();
		private ArrayList m_items = new ArrayList();
		private bool m_enabled = true;
		private int m_filters = ResultFilter.All;

		public Subscription(Server server, ISubscription subscription)
		{
			if (server == null) throw new ArgumentNullException("server");
			m_server = server;
			Attach(subscription);
		}

		public event DataChangedEventHandler DataChanged
		{
			add { lock (this) { m_dataChanged += value; } }
			remove { lock (this) { m_dataChanged -= value; } }
		}

		public Server Server { get { return m_server; } }
		public string Name { get { return m_state.Name; } }
		public object ClientHandle { get { return m_state.ClientHandle; } }
		public object ServerHandle { get { return m_state.ServerHandle; } }
		public string Locale { get { return m_state.Locale; } }
		public bool Active { get { return m_state.Active; } }
		public bool Enabled { get { return m_enabled; } }
		public SubscriptionState State { get { return (SubscriptionState)m_state.Clone(); } }
		public int Filters { get { return m_filters; } }
		public Item[] Items { get { lock (m_items) { return (Item[])m_items.ToArray(typeof(Item)); } } }

		internal bool IsAttached { get { return m_subscription != null; } }

		private ISubscription Target { get { if (m_subscription == null) throw new NotConnectedException(); return m_subscription; } }

		/// <summary>Joins this object to a server subscription, adding the items it holds.</summary>
		internal void Attach(ISubscription subscription)
		{
			if (subscription == null) throw new ArgumentNullException("subscription");
			m_subscription = subscription;
			m_subscription.DataChanged += new DataChangedEventHandler(OnDataChanged);
			m_state = m_subscription.GetState();
			Item[] items = Items;
			lock (m_items) { m_items.Clear(); }
			if (items.Length > 0) AddItems(items);
		}

		internal ISubscription Detach()
		{
			ISubscription subscription = m_subscription;
			if (subscription != null) subscription.DataChanged -= new DataChangedEventHandler(OnDataChanged);
			m_subscription = null;
			return subscription;
		}

		internal Subscription CloneFor(Server server)
		{
			Subscription clone = (Subscription)Clone();
			clone.m_server = server;
			return clone;
		}

		private void OnDataChanged(object subscriptionHandle, object requestHandle, ItemValueResult[] values)
		{
			DataChangedEventHandler handler = m_dataChanged;
			if (handler != null) handler(subscriptionHandle, requestHandle, values);
		}

		public virtual object Clone()
		{
			Subscription clone = (Subscription)MemberwiseClone();
			clone.m_subscription = null;
			clone.m_dataChanged = null;
			clone.m_state = (SubscriptionState)m_state.Clone();
			clone.m_items = new ArrayList();
			foreach (Item item in Items) clone.m_items.Add(item.Clone());
			return clone;
		}

		public void Dispose()
		{
			if (m_subscription != null) { try { m_server.CancelSubscription(this); } catch { Detach(); } }
		}

		public int GetResultFilters() { return m_filters = Target.GetResultFilters(); }
		public void SetResultFilters(int filters) { Target.SetResultFilters(filters); m_filters = filters; }
		public SubscriptionState GetState() { m_state = Target.GetState(); return State; }

		public SubscriptionState ModifyState(int masks, SubscriptionState state)
		{
			m_state = Target.ModifyState(masks, state);
			return State;
		}

		public ItemResult[] AddItems(Item[] items)
		{
			if (items == null) throw new ArgumentNullException("items");
			ItemResult[] results = Target.AddItems(items);
			lock (m_items)
			{
				for (int ii = 0; results != null && ii < results.Length && ii < items.Length; ii++)
				{
					if (results[ii] == null || results[ii].ResultID.Failed()) continue;
					Item item = new Item(items[ii]);
					item.ServerHandle = results[ii].ServerHandle;
					m_items.Add(item);
				}
			}
			return results;
		}

		public ItemResult[] ModifyItems(int masks, Item[] items)
		{
			ItemResult[] results = Target.ModifyItems(masks, items);
			lock (m_items)
			{
				for (int ii = 0; results != null && ii < results.Length; ii++)
				{
					if (results[ii] == null || results[ii].ResultID.Failed()) continue;
					int index = IndexOf(results[ii].ServerHandle);
					if (index >= 0) m_items[index] = new Item(results[ii]);
				}
			}
			return results;
		}

		public IdentifiedResult[] RemoveItems(ItemIdentifier[] items)
		{
			IdentifiedResult[] results = Target.RemoveItems(items);
			lock (m_items)
			{
				for (int ii = 0; results != null && ii < results.Length && ii < items.Length; ii++)
				{
					if (results[ii] == null || results[ii].ResultID.Failed()) continue;
					int index = IndexOf(items[ii].ServerHandle);
					if (index >= 0) m_items.RemoveAt(index);
				}
			}
			return results;
		}

		private int IndexOf(object serverHandle)
		{
			for (int ii = 0; ii < m_items.Count; ii++)
				if (Object.Equals(((Item)m_items[ii]).ServerHandle, serverHandle)) return ii;
			return -1;
		}

		public ItemValueResult[] Read(Item[] items) { return Target.Read(items); }
		public IdentifiedResult[] Write(ItemValue[] items) { return Target.Write(items); }

		/// <summary>Reads on a thread-pool thread and hands the values to the callback.</summary>
		public IdentifiedResult[] Read(Item[] items, object requestHandle, ReadCompleteEventHandler callback, out IRequest request)
		{
			if (items == null) throw new ArgumentNullException("items");
			ISubscription target = Target;
			Request pending = new Request(this, requestHandle);
			Item[] copy = (Item[])Convert.Clone(items);
			ThreadPool.QueueUserWorkItem(delegate
			{
				ItemValueResult[] results;
				try { results = target.Read(copy); }
				catch (Exception e) { results = Failures<ItemValueResult>(copy, e); }
				if (!pending.Cancelled && callback != null) callback(requestHandle, results);
			});
			request = pending;
			// In this stub every item is reported as accepted with S_OK before the read runs, so
			// per-item failures reach only the callback; the library returns the server's own
			// per-item results here.
			return Accepted(items);
		}

		/// <summary>Writes on a thread-pool thread and hands the results to the callback.</summary>
		public IdentifiedResult[] Write(ItemValue[] items, object requestHandle, WriteCompleteEventHandler callback, out IRequest request)
		{
			if (items == null) throw new ArgumentNullException("items");
			ISubscription target = Target;
			Request pending = new Request(this, requestHandle);
			ItemValue[] copy = (ItemValue[])Convert.Clone(items);
			ThreadPool.QueueUserWorkItem(delegate
			{
				IdentifiedResult[] results;
				try { results = target.Write(copy); }
				catch (Exception e) { results = Failures<IdentifiedResult>(copy, e); }
				if (!pending.Cancelled && callback != null) callback(requestHandle, results);
			});
			request = pending;
			// As with the asynchronous Read, all items get S_OK here and write errors show only in
			// the callback, unlike the library, which returns the server's results.
			return Accepted(items);
		}

		private static IdentifiedResult[] Accepted(ItemIdentifier[] items)
		{
			IdentifiedResult[] results = new IdentifiedResult[items.Length];
			for (int ii = 0; ii < items.Length; ii++) results[ii] = new IdentifiedResult(items[ii], ResultID.S_OK);
			return results;
		}

		private static T[] Failures<T>(ItemIdentifier[] items, Exception e) where T : ItemIdentifier, IResult, new()
		{
			ResultID id = e is ResultIDException ? ((ResultIDException)e).Result : ResultID.E_FAIL;
			T[] results = new T[items.Length];
			for (int ii = 0; ii < items.Length; ii++)
			{
				T result = new T();
				result.ItemName = items[ii].ItemName; result.ItemPath = items[ii].ItemPath;
				result.ClientHandle = items[ii].ClientHandle; result.ServerHandle = items[ii].ServerHandle;
				result.ResultID = id; result.DiagnosticInfo = e.Message;
				results[ii] = result;
			}
			return results;
		}

		public void Cancel(IRequest request, CancelCompleteEventHandler callback)
		{
			Request pending = request as Request;
			if (pending == null || pending.Subscription != this) throw new ArgumentException("Unknown request.", "request");
			// This stub only suppresses the completion callback: the queued read or write still
			// runs against the server. The library instead passes the cancel on to the server
			// subscription.
			pending.Cancelled = true;
			if (callback != null) ThreadPool.QueueUserWorkItem(delegate { callback(pending.Handle); });
		}

		public void Refresh() { Target.Refresh(); }
		public void Refresh(object requestHandle, out IRequest request) { Target.Refresh(requestHandle, out request); }
		public void SetEnabled(bool enabled) { Target.SetEnabled(enabled); m_enabled = enabled; }
		public bool GetEnabled() { return m_enabled = Target.GetEnabled(); }
	}
}
