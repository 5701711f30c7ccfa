/*
 * Keeps a list of rIButton components, filled by hand or from every child of a root (inactive ones
 * included), and reports the first listed button that is non-null, active in the hierarchy,
 * enabled and has release set. SetRoot clears the list before refilling it.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Alvanix.rLib {

	public class rButtonTool {

		public rButtonTool() {
			buttonList = new List<rIButton>();
		}

		~rButtonTool() {
		}

		public List<rIButton> buttonList {
			get; set;
		}


		public void SetRoot( Transform root ) {
			buttonList.Clear ();
			_SetRoot( root );
		}

		public void AddButton( rIButton btn ) {
			buttonList.Add(btn);
		}
		public void RemoveButton( rIButton btn ) {
			buttonList.Remove(btn);
		}	

		/// <summary>
		/// List order decides which button wins when several report release in the same frame; null
		/// is returned when none does.
		/// </summary>
		public rIButton CheckHit() {
			foreach ( rIButton button in buttonList ) {
				if ( (button != null) && button.gameObject.activeInHierarchy && button.enabled ) {
					// Release check //
					if ( button.release ) {
						return button;
					}
				}
			}
			return null;
		}

		private void _SetRoot( Transform root ) {
			buttonList.AddRange( root.GetComponentsInChildren<rIButton>( true ) );
		}
	}
}
