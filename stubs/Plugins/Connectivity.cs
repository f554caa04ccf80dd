// Stand-in for the Plugin.Connectivity package (CrossConnectivity.Current and its ConnectivityChanged event).
using System;
using System.Net.NetworkInformation;
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity.Abstractions
{
	public class ConnectivityChangedEventArgs : EventArgs
	{
		public ConnectivityChangedEventArgs(bool isConnected)
		{
			IsConnected = isConnected;
		}

		public bool IsConnected { get; }
	}

	public interface IConnectivity
	{
		event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;
	}
}

namespace Plugin.Connectivity
{
	public static class CrossConnectivity
	{
		static readonly Lazy<IConnectivity> current = new Lazy<IConnectivity>(() => new MachineConnectivity());

		public static IConnectivity Current => current.Value;
	}

	/// <summary>
	/// Listens to the machine's network-change notifications while anyone is subscribed and
	/// passes each one on with the machine's current network availability.
	/// </summary>
	class MachineConnectivity : IConnectivity
	{
		readonly object gate = new object();
		EventHandler<ConnectivityChangedEventArgs> handlers;

		public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged
		{
			add
			{
				lock (gate)
				{
					if (handlers == null)
					{
						NetworkChange.NetworkAddressChanged += OnAddressChanged;
						NetworkChange.NetworkAvailabilityChanged += OnAvailabilityChanged;
					}
					handlers += value;
				}
			}
			remove
			{
				lock (gate)
				{
					handlers -= value;
					if (handlers == null)
					{
						NetworkChange.NetworkAddressChanged -= OnAddressChanged;
						NetworkChange.NetworkAvailabilityChanged -= OnAvailabilityChanged;
					}
				}
			}
		}

		void OnAddressChanged(object sender, EventArgs e)
		{
			Raise(NetworkInterface.GetIsNetworkAvailable());
		}

		void OnAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
		{
			Raise(e.IsAvailable);
		}

		void Raise(bool isConnected)
		{
			EventHandler<ConnectivityChangedEventArgs> copy;
			lock (gate)
			{
				copy = handlers;
			}
			copy?.Invoke(this, new ConnectivityChangedEventArgs(isConnected));
		}
	}
}
