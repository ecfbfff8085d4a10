/*
 * Bundles a signal-returning delegate and a string-taking double-click callback.
 */
using System;
using Algorithm;
using ObdeVio;
using CommonInterface;
using System.Windows;

namespace ViewControl
{
	public class SignalDelegate
	{
		public Func<Signal> GetDesSiganl;
		public Action<string>MouseDoubleClick;
	}
}
