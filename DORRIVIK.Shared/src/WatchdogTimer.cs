using System;
using System.Threading;

namespace DORRIVIK.Shared
{
	public class WatchdogTimer : IDisposable
	{
		Timer _timer;
		Action _watchdogAction;

		/// <summary>
		/// Ruft die Watchdog-Action auf, wenn duetimeSpanMs abgelaufen ist.
		/// Intern wird ein Timer angelegt.
		/// dispose Freigabe des Timers.
		/// </summary>
		/// <param name="duetimeSpanMs"></param>
		/// <param name="watchdogAction"></param>
		public WatchdogTimer(int duetimeSpanMs, Action watchdogAction)
		{
			this._watchdogAction = watchdogAction;

			// Period -1 makes the timer fire once; the callback skips the action once Dispose has
			// cleared _timer, though a callback already running may still call it.
			this._timer = new Timer((status) =>
			{
				if (this._timer != null)
				{
					// Watchdog Action aufrufen
					this._watchdogAction();
				}
			}, null, duetimeSpanMs, -1);
		}

		public void Dispose()
		{
			// Stops any pending callback before disposing; Dispose called twice throws because
			// _timer is then null.
			this._timer.Change(-1, -1);
			this._timer.Dispose();
			this._timer = null;
		}
	}
}
