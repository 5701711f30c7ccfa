/*
 * Dialog contract with read-only state and result, a settable input mode, and open and abort
 * calls.
 */
using UnityEngine;
using LIBUNISWF;

namespace Alvanix.rLib{
public interface riDialog{
	rDialogState      State{ get;         }
	rDialogResult     Result{ get;        }
	rDialogInputMode  Mode{  get; set;    }
	void              Open();
	void              Abort();
}
}
