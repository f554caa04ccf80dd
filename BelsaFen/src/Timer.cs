/*
 * Repeating timer on Device.StartTimer. The callback runs every interval until it returns false or
 * Stop cancels the token source captured at Start.
 */
using System;
using System.Threading;
using Xamarin.Forms;

namespace BelsaFen {
    public class TimerAlreadyStartedException : Exception
    {
        public TimerAlreadyStartedException()
			: base()
        {
        }
    }

    public class Timer 
	{
    	private CancellationTokenSource cancellation;
		private readonly TimeSpan interval;	
		private readonly Func<bool> callback;
		
		private bool isStarted;
	
		public Timer(TimeSpan interval, Func<bool> callback)
		{
			this.interval = interval;
			this.callback = callback;
			this.cancellation = new CancellationTokenSource ();
		}
	
		public void Start()
		{
			// isStarted is never reset, so a second Start throws even after Stop.
			if (isStarted)
            {
                throw new TimerAlreadyStartedException();
            }

            isStarted = true;
			var cts = cancellation;

            // The cancellation check comes first, so after Stop the callback is not called again
            // and the tick returns false, which ends the timer.
            Device.StartTimer(interval, () => !cts.IsCancellationRequested && callback());
        }

        public void Stop()
		{   
			Interlocked.Exchange(ref cancellation, new CancellationTokenSource ()).Cancel ();
		}
	}
}
