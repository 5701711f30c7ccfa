/*
 * Disposes an IDisposable only when it is not null; the ref overload also clears the caller's
 * variable, which needs the class constraint to assign null.
 */
namespace Alvanix.rLib {
	using System;

	using UnityEngine;

	/**
	@brief	
			Utility code for.
	*/
	public static class rUtility {
		//==================================================
		// COMMANDS
		//==================================================
		//--------------------------------------------------
		/**
		@brief	Destroy instance if it's exist and set variable's gameobject to null.
		*/
		public static void SafeDestroy<T>(ref T d) where T : class,IDisposable {
			if(d!=null) { d.Dispose(); }
			d = null;
		}
		/**
		@brief	Destroy instance if it's exist.
		*/
		public static void SafeDestroy<T>(T d) where T : IDisposable {
			if(d!=null) { d.Dispose(); }
		}
	}
	/**
	@brief	
			Wrapping any type Class.
	*/
	public class rPackage<T> {
		/// <summary>
		/// Holding a value in this class lets several owners share and change one copy.
		/// </summary>
		public T body;
	}
}
