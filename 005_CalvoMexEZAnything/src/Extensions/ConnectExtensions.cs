/*
 * Turns the Connect Disconnected event into an observable that keeps only events whose device
 * equals the given one and yields their disconnect type.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;

namespace CalvoMex.EZAnything.Extensions
{
	public static class ConnectExtensions
	{
		public static IObservable<DisconnectType> WhenDisconnected(this Connect connect, EZSimpleDevice device)
		{
			return Observable
				.FromEventPattern<DisconnectedEventArgs>(h => connect.Disconnected += h, rem => connect.Disconnected -= rem)
				.Where(a => a.EventArgs.Device == device)
				.Select(a => a.EventArgs.Type);
		}
	}
}
