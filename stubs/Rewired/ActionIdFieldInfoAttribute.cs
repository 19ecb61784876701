// Stand-in for Rewired's Rewired.Dev.ActionIdFieldInfoAttribute (input toolkit): the attribute the
// generated RewiredActions constants carry; it only keeps its two names. Stand-in, not the
// vendor's code.
using System;

namespace Rewired.Dev
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class ActionIdFieldInfoAttribute : Attribute
	{
		public string categoryName;
		public string friendlyName;
	}
}
