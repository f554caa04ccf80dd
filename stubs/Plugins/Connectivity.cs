// Stand-in for the Plugin.Connectivity package (CrossConnectivity.Current and its ConnectivityChanged event).
using System;
using System.Net.NetworkInformation;
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity.Abstractions
{
	public class ConnectivityChangedEventArgs : EventArgs
	{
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
	/// Listens to the machine's network-change notifications while anyone is subscribed (the app
	/// subscribes and unsubscribes on its main thread) and passes each one on.
	/// </summary>
	class MachineConnectivity : IConnectivity
	{
		EventHandler<ConnectivityChangedEventArgs> handlers;

		public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged
		{
			add
			{
				if (handlers == null)
				{
					NetworkChange.NetworkAddressChanged += Raise;
					NetworkChange.NetworkAvailabilityChanged += Raise;
				}
				handlers += value;
			}
			remove
			{
				handlers -= value;
				if (handlers == null)
				{
					NetworkChange.NetworkAddressChanged -= Raise;
					NetworkChange.NetworkAvailabilityChanged -= Raise;
				}
			}
		}

		void Raise(object sender, EventArgs e)
		{
			handlers?.Invoke(this, new ConnectivityChangedEventArgs());
		}
	}
}
