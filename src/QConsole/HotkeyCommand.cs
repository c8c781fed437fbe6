/*
 * Binds a key code to an action; Execute runs it, ToString gives the key and the action's method
 * name, and a null action is only logged.
 */
using System;
using UnityEngine;

namespace QConsole
{
	[System.Serializable]
	public class HotkeyCommand
	{
		public HotkeyCommand( KeyCode keyCode, Action action )
		{
			KeyCode = keyCode;
			this.action = action;

			if ( action == null )
				Debug.LogError( "HotkeyCommand " + keyCode + " has no method" );
		}

		public KeyCode KeyCode { get; set; }

		Action action { get; set; }

		internal void Execute()
		{
			action();
		}

		public override string ToString()
		{
			return KeyCode + ": " + action.Method.Name;
		}
	}
}
