/*
 * Attribute from EasyButtons that tags a method, at most once, with a ButtonMode that defaults to
 * AlwaysEnabled.
 */
using System;
using UnityEngine;

namespace EasyButtons
{
	[AttributeUsage(AttributeTargets.Method, Inherited = true, AllowMultiple = false)]
	public sealed class ButtonAttribute : Attribute
	{
		public ButtonMode mode;
		public ButtonAttribute(ButtonMode mode = ButtonMode.AlwaysEnabled)
		{
			this.mode = mode;
		}
	}
}
