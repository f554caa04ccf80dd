// Stands in for the Android main thread's Looper and Handler: one queue of work run on the thread that started the app.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Android.Host
{
	/// <summary>
	/// The main-thread queue. It is the main thread's SynchronizationContext, so await continuations,
	/// Device.BeginInvokeOnMainThread and delayed posts (timers, alarms) all run here, one at a time,
	/// while a driver pumps it with RunUntil/RunFor. A stopped queue drops everything posted to it.
	/// </summary>
	internal sealed class MainQueue : SynchronizationContext
	{
		readonly object gate = new object();
		readonly Queue<(SendOrPostCallback callback, object state)> work = new Queue<(SendOrPostCallback, object)>();
		readonly HashSet<Timer> timers = new HashSet<Timer>();
		bool stopped;

		public MainQueue(Thread thread)
		{
			Thread = thread;
		}

		public Thread Thread { get; }

		public bool IsMainThread => Thread.CurrentThread == Thread;

		public override SynchronizationContext CreateCopy() => this;

		public override void Post(SendOrPostCallback d, object state)
		{
			lock (gate)
			{
				if (stopped)
					return;
				work.Enqueue((d, state));
				Monitor.PulseAll(gate);
			}
		}

		public void Post(Action action) => Post(_ => action(), null);

		/// <summary>Posts the action once the delay has passed; the returned handle cancels it.</summary>
		public IDisposable PostDelayed(TimeSpan delay, Action action)
		{
			var handle = new DelayedPost(this);
			lock (gate)
			{
				if (stopped)
					return handle;
				handle.Timer = new Timer(_ =>
				{
					if (handle.Cancel())
						Post(action);
				}, null, delay < TimeSpan.Zero ? TimeSpan.Zero : delay, Timeout.InfiniteTimeSpan);
				timers.Add(handle.Timer);
			}
			return handle;
		}

		/// <summary>Runs queued work until the condition holds or the time is up; returns the condition.</summary>
		public bool RunUntil(Func<bool> condition, TimeSpan timeout, Action afterEachItem)
		{
			var deadline = DateTime.UtcNow + timeout;
			afterEachItem();
			while (true)
			{
				if (condition())
					return true;
				(SendOrPostCallback callback, object state) item;
				lock (gate)
				{
					while (work.Count == 0)
					{
						var left = deadline - DateTime.UtcNow;
						if (left <= TimeSpan.Zero)
							return condition();
						Monitor.Wait(gate, left);
					}
					item = work.Dequeue();
				}
				item.callback(item.state);
				afterEachItem();
			}
		}

		/// <summary>Drops queued work and cancels every pending delayed post; later posts are ignored.</summary>
		public void Stop()
		{
			lock (gate)
			{
				stopped = true;
				work.Clear();
				foreach (var timer in timers)
					timer.Dispose();
				timers.Clear();
				Monitor.PulseAll(gate);
			}
		}

		sealed class DelayedPost : IDisposable
		{
			readonly MainQueue queue;
			public Timer Timer;

			public DelayedPost(MainQueue queue)
			{
				this.queue = queue;
			}

			/// <summary>Takes the timer out of the queue's set; false when it was already cancelled or fired.</summary>
			public bool Cancel()
			{
				lock (queue.gate)
				{
					if (Timer == null || !queue.timers.Remove(Timer))
						return false;
					Timer.Dispose();
					return true;
				}
			}

			public void Dispose() => Cancel();
		}
	}
}
