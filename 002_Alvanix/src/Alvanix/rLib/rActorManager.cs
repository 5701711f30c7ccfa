using UnityEngine;

namespace Alvanix.rLib
{
	/// <summary>
	/// Holds every registered actor's Update as one multicast delegate, so all of them run from a
	/// single call.
	/// </summary>
	public class rActorManager
	{
		#region Variable
		/// <summary>
	    /// Update処理対象
	    /// </summary>
	    private System.Action<float> _actions;
		#endregion Variable

		#region Public Method

		public rActorManager()
		{
		}


		/// <summary>
	    /// Actor登録
	    /// </summary>
	    /// <param name='actor'>
	    /// Actor情報
	    /// </param>
	    /// <param name='priority'>
	    /// 優先度（未実装）
	    /// </param>
	    public bool Regist(rIActor actor, int priority)
	    {
	        // Priority is ignored, so actors run in the order they were registered, and
	        // registering the same actor twice makes it run twice per frame.
	        _actions += actor.Update;
			return true;
	    }
	
	    /// <summary>
	    /// Actor削除
	    /// </summary>
	    /// <param name='actor'>
	    /// Actor
	    /// </param>
	    public bool Remove(rIActor actor)
	    {
	        // Removes only the last matching subscription, so an actor registered twice still runs
	        // once.
	        _actions -= actor.Update;
			return true;
	    }

	    /// <summary>
	    /// Main Update
	    /// </summary>
	    public void Update(float delta)
	    {
			// The delegate becomes null once every actor has been removed, so this check must stay
			// before the call.
			if (_actions != null) {
				_actions(delta);
	      	}
	    }
		#endregion
	}
}
